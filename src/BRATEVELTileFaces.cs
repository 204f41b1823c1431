/// <summary>
/// Names the four tile faces, valued 0 to 3 clockwise from North.
/// </summary>
public enum BRATEVELTileFaces: int {
	North = 0,
	East = 1,
	South = 2,
	West = 3
};
