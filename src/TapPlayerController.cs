using System.Collections.Generic;

/// <summary>
/// Walks the player along the model's path to the selected tile; a tile with no path, or a tap
/// while walking, moves nothing.
/// </summary>
public class TapPlayerController : PlayerController
{
	protected override void HandleTileSelected(TileRoot tile)
	{
		List<TileRoot> path;
		if (!IsMoveableMoving && Model.GetPath(CurrentTile, tile, out path) && path.Count > 0)
		{
			SetMoveablePath(path);
		}
	}
}
