using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class PlayerChargingEnemyController : PlayerDetectingEnemyController
{
	#region Serialized Fields

	[SerializeField]
	private float endPauseTime = .3f;

	//How fast guard moves
	[Range(0, 1)]
	[SerializeField]
	private float retreatSpeedMultiplier = .5f;
	#endregion

	#region Private Fields
	private float originalSpeed;
	private TileRoot homeTile;
	private bool isCharging;
	private bool isRetreating;
	private MoveDirection originalFacingDirection = MoveDirection.None;
	#endregion

	#region Public Methods

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		Moveable.OnMoveDirectionChangedEvent -= OnMoveableChangeDirection;
	}

	public override void Setup (ILevelModel model, MoveDirection facingDirection, MoveableObject playerObject)
	{
		base.Setup (model, facingDirection,playerObject);
		// The tile at setup becomes the retreat target, so Setup must run after the enemy is
		// placed.
		this.homeTile = CurrentTile;
		Moveable.OnMoveDirectionChangedEvent += OnMoveableChangeDirection;

		// Captured once at setup; retreat scales from this value and the end of a retreat restores
		// it.
		this.originalSpeed = Moveable.moveSpeed;
	}


	#endregion

	#region Protected Methods

	protected override void PlayerDetected (TileRoot detectedOnTile)
	{
		Charge ();
	}
	#endregion

	#region Private Methods

	/// <summary>
	/// Initiates charge toward the farthest monitored tile.
	/// </summary>
	private void Charge()
	{
		this.isCharging = true;
		// A charge runs at full speed, also one that cuts a slower retreat short.
		Moveable.moveSpeed = originalSpeed;

		List<TileRoot> path;

		// Charges at the last monitored tile, the farthest visible one. This relies on the list
		// being non-empty, which holds when detection found the player on one of its tiles.
		this.Model.GetPath(CurrentTile, CurrentlyMonitoringTiles[CurrentlyMonitoringTiles.Count-1], out path);

		this.Moveable.SetPath(path);
	}

	/// <summary>
	/// Adavncing back to home tile
	/// </summary>
	private void Retreat()
	{
		isRetreating = true;
		List<TileRoot> path;
		this.Model.GetPath(CurrentTile,this.homeTile, out path);
		this.Moveable.SetPath(path);

		// With the default multiplier of 0.5, a speed of 4 retreats at 2.
		Moveable.moveSpeed = originalSpeed * retreatSpeedMultiplier;
	}

	/// <summary>
	/// Waits before retreat to allow the player enough time to wind up a hit
	/// </summary>
	/// <returns>co-routine</returns>
	private IEnumerator RetreatWait()
	{
		yield return new WaitForSeconds(endPauseTime);
		Retreat();
	}

	/// <summary>
	/// Called when the moveable changes direction; handles the end of a charge or a retreat once it stops.
	/// </summary>
	private void OnMoveableChangeDirection(MoveDirection direction)
	{
		// Only a stop (None) ends a charge or retreat; turns along the path are ignored.
		if(direction!=MoveDirection.None)
		{
			return;
		}

		if(isCharging)
		{
			isCharging = false;

			// With a pause of zero or less no retreat is started, so the enemy stays where the
			// charge ended.
			if(endPauseTime>0)
			{
				StartCoroutine(RetreatWait());
			}
		}
		else if(isRetreating)
		{
			isRetreating=false;
			Moveable.moveSpeed = originalSpeed;
		}
	}
	#endregion
}
