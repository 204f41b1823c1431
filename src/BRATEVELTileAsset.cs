/// <summary>
/// Lists the tile flip settings and four quarter-turn rotations, numbered from zero.
/// </summary>
public enum BRATEVELTileFlipConfigs
{
	None        = 0,
	Horizontal  = 1,
	Vertical    = 2,
}

public enum BRATEVELTileRotations
{
	Zero        = 0,
	Ninety      = 1,
	OneEighty   = 2,
	TwoSeventy  = 3
}
