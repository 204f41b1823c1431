using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Walks a path of tiles one tile at a time at moveSpeed world units a second. Before each step
/// it claims the next tile, and it stops early before a tile it cannot claim. Its direction
/// becomes None when it stops.
/// </summary>
public class MoveableObject : MonoBehaviour
{
	public delegate void TileDelegate(TileRoot tile);
	public delegate void DirectionDelegate(MoveDirection direction);
	public delegate void MovedDelegate(Vector3 moveAmount);

	public float moveSpeed = 300f;

	public event TileDelegate OnReachedTileEvent;
	public event TileDelegate OnLeavingTileEvent;
	public event TileDelegate OnStoppedEarlyEvent;
	public event DirectionDelegate OnMoveDirectionChangedEvent;
	public event MovedDelegate OnMoveableObjectMoved;

	private Queue<TileRoot> path = new Queue<TileRoot>();
	private TileRoot currentTile;
	private TileRoot targetTile;
	private MoveDirection currentDirection = MoveDirection.None;

	public TileRoot CurrentTileRoot
	{
		get { return currentTile; }
	}

	public MoveDirection CurrentDirection
	{
		get { return currentDirection; }
		set
		{
			if (currentDirection != value)
			{
				currentDirection = value;
				if (OnMoveDirectionChangedEvent != null)
				{
					OnMoveDirectionChangedEvent(value);
				}
			}
		}
	}

	public bool IsMoving
	{
		get { return targetTile != null; }
	}

	public void SetPath(List<TileRoot> newPath)
	{
		SetPath(new Queue<TileRoot>(newPath));
	}

	/// <summary>
	/// The queue is walked as it is, so tiles added to it later are walked too. A step under way
	/// ends on its tile first.
	/// </summary>
	public void SetPath(Queue<TileRoot> newPath)
	{
		path = newPath;
		if (!IsMoving)
		{
			StepToNextTile();
		}
	}

	/// <summary>
	/// The step under way still ends on its tile.
	/// </summary>
	public void ClearMovePath()
	{
		path.Clear();
	}

	/// <summary>
	/// Puts the object on the tile at once; claiming the tile is left to the caller.
	/// </summary>
	public void SetPosition(TileRoot tile)
	{
		path.Clear();
		if (targetTile != null)
		{
			targetTile.UnclaimTile(this);
			targetTile = null;
		}
		currentTile = tile;
		Vector3 position = tile.transform.position;
		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}

	private void Update()
	{
		if (targetTile == null)
		{
			return;
		}
		Vector3 before = transform.position;
		Vector3 target = targetTile.transform.position;
		target.z = before.z;
		transform.position = Vector3.MoveTowards(before, target, moveSpeed * Time.deltaTime);
		if (OnMoveableObjectMoved != null)
		{
			OnMoveableObjectMoved(transform.position - before);
		}
		if (transform.position == target)
		{
			currentTile = targetTile;
			targetTile = null;
			if (OnReachedTileEvent != null)
			{
				OnReachedTileEvent(currentTile);
			}
			currentTile.OnTileReached(this);
			if (targetTile == null)
			{
				StepToNextTile();
			}
		}
	}

	private void StepToNextTile()
	{
		while (path.Count > 0 && path.Peek() == currentTile)
		{
			path.Dequeue();
		}
		if (path.Count == 0 || currentTile == null)
		{
			CurrentDirection = MoveDirection.None;
			return;
		}
		TileRoot next = path.Peek();
		if (!next.CanClaimTile(this))
		{
			path.Clear();
			if (OnStoppedEarlyEvent != null)
			{
				OnStoppedEarlyEvent(next);
			}
			CurrentDirection = MoveDirection.None;
			return;
		}
		path.Dequeue();
		next.ClaimTile(this);
		TileRoot leaving = currentTile;
		targetTile = next;
		CurrentDirection = TileUtils.DirectionFromTo(leaving, next);
		if (OnLeavingTileEvent != null)
		{
			OnLeavingTileEvent(leaving);
		}
		leaving.OnTileExit(this);
		leaving.UnclaimTile(this);
	}
}
