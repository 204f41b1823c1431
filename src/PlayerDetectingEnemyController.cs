using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class PlayerDetectingEnemyController : MoveableStepAnimationController
{
	#region Constants
	/// <summary>
	/// Gizmo radius in world units, editor only.
	/// </summary>
	private const float SPHERE_GIZMO_SIZE = 10f;
	#endregion

	#region Protected Fields

	protected MoveableObject playerMoveableObject;
	protected TileRoot spawnTileRoot;

	[SerializeField]
	protected int visibleTilesLength = 1;

	//The direction the guard is currently facing (up, down, left, right)
	protected MoveDirection currentlyFacingDirection = MoveDirection.None;
	protected MoveDirection spawnDirection = MoveDirection.None;
	#endregion

	#region Private Fields
	private List<TileRoot> currentlyMonitoringTiles;
	#endregion

	#region Private Properties

	protected List<TileRoot> CurrentlyMonitoringTiles
	{
		get
		{
			if(currentlyMonitoringTiles==null)
			{
				// Created lazily so gizmo drawing and scans work before Setup; the capacity is
				// only a hint.
				currentlyMonitoringTiles = new List<TileRoot>(visibleTilesLength);
			}

			return currentlyMonitoringTiles;
		}
	}
	#endregion

	#region MonoBehaviour Methods

	protected override void OnDestroy ()
	{
		if(playerMoveableObject!=null)
		{
			playerMoveableObject.OnReachedTileEvent -= ListenForPlayerMovement;
		}

		Moveable.OnReachedTileEvent -= HandleTileReached;
	}
	#endregion

	#region Public Methods

	public virtual void Setup (ILevelModel model, MoveDirection facingDirection, MoveableObject playerObject)
	{
		this.playerMoveableObject = playerObject;
		this.spawnDirection = facingDirection;

		// Player and own moves both rescan or recheck; OnDestroy unsubscribes both.
		playerObject.OnReachedTileEvent += ListenForPlayerMovement;
		Moveable.OnReachedTileEvent += HandleTileReached;

		// Read after the base setup so the current tile is the spawn tile.
		spawnTileRoot = CurrentTile;

		SetFacingDirection(facingDirection);

		ScanFromCurrentTile();
	}
	#endregion

	#region Protected Methods

	/// <summary>
	/// Called when the player is seen on one of the monitored tiles.
	/// </summary>
	/// <param name="detectedOnTile">Tile the player was detected on.</param>
	protected abstract void PlayerDetected(TileRoot detectedOnTile);

	/// <summary>
	/// Scans from the current tile in the direction the guard is currently facing.
	/// </summary>
	protected void ScanFromCurrentTile()
	{
		TileRoot nextTile = Model.GetAdjacentTile(CurrentTile,currentlyFacingDirection);

		// Rebuilt on every scan; tiles stop at the first gap in the grid, so fewer than
		// visibleTilesLength may be listed.
		CurrentlyMonitoringTiles.Clear();

		//Loop through the tile range
		for(int i = 0; i < visibleTilesLength; i++)
		{
			//Stop scanning when the string of tiles is interupted
			if(nextTile==null)
			{
				break;
			}

			CurrentlyMonitoringTiles.Add(nextTile);


			nextTile = Model.GetAdjacentTile(nextTile,currentlyFacingDirection);
		}

		int indexOfPlayerTile = CurrentlyMonitoringTiles.IndexOf(playerMoveableObject.CurrentTileRoot);
		if(indexOfPlayerTile>=0)
		{
			bool playerTileIsInvisible = false;
			// Any occupied tile between the guard and the player blocks sight; the player's own
			// tile is not tested.
			for(int j = 0; j < indexOfPlayerTile;j++)
			{
				if(CurrentlyMonitoringTiles[j].IsOccupied)
				{
					playerTileIsInvisible = true;
					break;
				}
			}

			if(!playerTileIsInvisible)
			{
				PlayerDetected(CurrentlyMonitoringTiles[indexOfPlayerTile]);
			}
		}
	}

	/// <summary>
	/// Listens for player movement.
	/// </summary>
	/// <param name="newPlayerTile"></param>
	public void ListenForPlayerMovement(TileRoot newPlayerTile)
	{
		// This uses the last scanned tiles; as in ScanFromCurrentTile, an occupied tile between the
		// guard and the player blocks sight.
		int indexOfPlayerTile = CurrentlyMonitoringTiles.IndexOf(playerMoveableObject.CurrentTileRoot);
		if(indexOfPlayerTile>=0 && !CurrentlyMonitoringTiles.GetRange(0, indexOfPlayerTile).Exists(tile => tile.IsOccupied))
		{
			PlayerDetected(CurrentlyMonitoringTiles[indexOfPlayerTile]);
		}
	}

	/// <summary>
	/// Sets the direction the guard is facing
	/// </summary>
	protected override void SetFacingDirection(MoveDirection newDirection)
	{
		this.currentlyFacingDirection = newDirection;
		base.SetFacingDirection(newDirection);
	}
            
    /// <summary>
    /// Scan when next tile reached
    /// (not in stepped animation controller, for giants tile where animation is asynchronous)
    /// </summary>
    /// <param name="newCurrentTile">New current tile.</param>
    protected virtual void HandleTileReached(TileRoot newCurrentTile)
	{
        ScanFromCurrentTile();
    }
	#endregion

	#region Private Methods
	private void OnDrawGizmos()
	{
		Gizmos.color = Color.red;
		for(int i = 0; i < CurrentlyMonitoringTiles.Count; i++)
		{
			Gizmos.DrawSphere(CurrentlyMonitoringTiles[i].transform.position,SPHERE_GIZMO_SIZE);
		}
	}
	#endregion
}
