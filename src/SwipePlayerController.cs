using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A swipe moves the player in its direction; a swipe while moving is kept until the player may
/// take it.
/// </summary>
public class SwipePlayerController : PlayerController
{
	protected MoveDirection bufferedMoveDir = MoveDirection.None;

	protected virtual void Start()
	{
	}

	/// <summary>
	/// One tile in the direction, when there is one.
	/// </summary>
	protected virtual List<TileRoot> GetPathForDirection(TileRoot startTile, MoveDirection dir)
	{
		List<TileRoot> path = new List<TileRoot>();
		TileRoot next = Model.GetAdjacentTile(startTile, dir);
		if (next != null)
		{
			path.Add(next);
		}
		return path;
	}

	protected void ExecuteBufferedMovement()
	{
		MoveDirection dir = bufferedMoveDir;
		bufferedMoveDir = MoveDirection.None;
		if (dir != MoveDirection.None)
		{
			SetMoveablePath(GetPathForDirection(CurrentTile, dir));
		}
	}

	protected override void HandleSwipe(Vector2 delta, int numFingers)
	{
		if (!shouldAcceptUserInput || !hasControl)
		{
			return;
		}
		bufferedMoveDir = TileUtils.DirectionFromTo(Vector3.zero, delta);
		if (!IsMoveableMoving)
		{
			ExecuteBufferedMovement();
		}
	}
}
