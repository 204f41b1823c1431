using System.Collections.Generic;
using UnityEngine;

public class GiantsSwipePlayerController : SwipePlayerController
{
	#region MonoBehaviour Methods
	protected override void Start ()
	{
		base.Start ();
		RegisterMoveableTileReached(HandleTileReached);
	}
	#endregion

	#region Protected Methods

	protected override List<TileRoot> GetPathForDirection (TileRoot startTile, MoveDirection dir)
	{
		TileRoot destinationRoot = Model.GetAdjacentTile(startTile,dir);
		List<TileRoot> pathList = new List<TileRoot>();

		//loop through adding every available consecutive tile in direction until hitting a tile that doesn't exist
		for(; destinationRoot!=null;destinationRoot = Model.GetAdjacentTile(destinationRoot,dir))
		{
			pathList.Add(destinationRoot);
		}

		return pathList;
	}
	#endregion

	#region Private Methods

	/// <summary>
	/// Handles buffered directional change
	/// </summary>
	private void HandleTileReached(TileRoot tile)
	{
		//Continue chaining swipes while able
		if(this.Model.HasAdjacentTile(tile, this.bufferedMoveDir))
		{
			ExecuteBufferedMovement();
		}
	}
	#endregion
}
