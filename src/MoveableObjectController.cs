using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Steers the MoveableObject beside it on the level model it was spawned into. Without control
/// it is not to move its object.
/// </summary>
[RequireComponent(typeof(MoveableObject))]
public class MoveableObjectController : MonoBehaviour
{
	public bool hasControl = true;

	private MoveableObject moveable;
	private ILevelModel model;

	protected MoveableObject Moveable
	{
		get
		{
			if (moveable == null)
			{
				moveable = GetComponent<MoveableObject>();
			}
			return moveable;
		}
	}

	protected ILevelModel Model
	{
		get { return model; }
	}

	protected TileRoot CurrentTile
	{
		get { return Moveable.CurrentTileRoot; }
	}

	protected bool IsMoveableMoving
	{
		get { return Moveable.IsMoving; }
	}

	/// <summary>
	/// Puts the object on its tile of the level model; its spawn tile calls it.
	/// </summary>
	public void Initialize(ILevelModel levelModel, TileRoot startTile)
	{
		model = levelModel;
		SetMoveableLocation(startTile);
	}

	public void SetMoveableDirection(MoveDirection dir)
	{
		Moveable.CurrentDirection = dir;
	}

	/// <summary>
	/// Moves the object to the tile at once, releasing its old tile and claiming the new one.
	/// </summary>
	public void SetMoveableLocation(TileRoot tile)
	{
		if (Moveable.CurrentTileRoot != null)
		{
			Moveable.CurrentTileRoot.UnclaimTile(Moveable);
		}
		Moveable.SetPosition(tile);
		tile.ClaimTile(Moveable);
	}

	protected void RegisterMoveableTileReached(MoveableObject.TileDelegate handler)
	{
		Moveable.OnReachedTileEvent += handler;
	}

	protected void RegisterMoveableDirectionChange(MoveableObject.DirectionDelegate handler)
	{
		Moveable.OnMoveDirectionChangedEvent += handler;
	}

	protected void SetMoveablePath(List<TileRoot> path)
	{
		Moveable.SetPath(path);
	}
}
