using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class PatrollingObjectController : MoveableStepAnimationController
{
	#region Enums
	public enum PatrolBehaviour{Loop,PingPong};
	#endregion

	#region Private Fields

	private PatrolBehaviour patrolBehaviour;

	/// <summary>
	/// Points this guard will patrol from and to
	/// </summary>
	private List<TileRoot> patrolPoints;

	/// <summary>
	/// Index of the patrol point the guard is heading towards currently
	/// </summary>
	private int targetPatrolPointIndex;

	private bool isPatrollingForwards =true;
	#endregion

	private MoveDirection lastMoveDirection = MoveDirection.None;

	#region MonoBehaviour Methods

	void Update()
	{
		if(!hasControl)
		{
			return;
		}
	}

	void OnDrawGizmos()
	{
		if(patrolPoints ==null)
		{
			return;
		}

		int pointsCount = patrolPoints.Count;

		for(int i = 0; i < pointsCount; i++)
		{
			Vector3 position = patrolPoints[i].transform.position;
			float xSize = TileConstants.TileSize * .0625f;
			Gizmos.color = Color.blue;
			Gizmos.DrawSphere(position,xSize);
		}
	}

	protected override void Start()
	{
		base.Start();

		RegisterMoveableDirectionChange(HandleMoveDirectionChangeEvent);
		RegisterMoveableTileReached(HandleTileReached);
	}

	#endregion

	#region Public Methods

	public void SetupPatrolObject(List<TileRoot> patrolPoints, PatrolBehaviour behaviour)
	{
		this.patrolPoints = patrolPoints;
		this.patrolBehaviour = behaviour;
	}

	/// <summary>
	/// Begins to initialize and start guard's movement
	/// </summary>
	public void StartPatrolling()
	{
		// Moves the index from 0 to 1 first, so the guard heads for the second point; with a
		// single point the modulo keeps it at 0.
		IncrementTargetPointIndex();
		MoveToCurrentPatrolPoint ();
	}

	#endregion
	#region Private Methods

	/// <summary>
	/// Reverses the patrol direction when blocked and heads for the next patrol point
	/// </summary>
	/// <param name="occupantBlock">Occupant that blocked the movement</param>
	protected virtual void OnMoveableStopped(object occupantBlock)
	{
		CalculateReverseTargetPointIndex();
		MoveToCurrentPatrolPoint();
	}

	protected virtual void HandleMoveDirectionChangeEvent(MoveDirection newDirection)
	{
		if(newDirection!=MoveDirection.None)
		{
			lastMoveDirection = newDirection;
		}
	}

	/// <summary>
	/// Handles when this mecanim guard reaches a patrol tile. decides whether to head back or reset to the first point.
	/// </summary>
	/// <param name="reachedTile">Reached tile.</param>
	protected virtual void HandleTileReached(TileRoot reachedTile)
	{
		if(reachedTile == GetCurrentPatrolPoint())
		{
			//Turn around at the last point when ping-ponging
			if(this.patrolBehaviour==PatrolBehaviour.PingPong&&targetPatrolPointIndex==patrolPoints.Count-1)
			{
				isPatrollingForwards =! isPatrollingForwards;
			}

			IncrementTargetPointIndex();

			TileRoot targetTile = GetCurrentPatrolPoint();

			MoveToCurrentPatrolPoint();

			// A blocked next point is treated as a stop straight away, which reverses a patrol.
			if(targetTile.Occupant!=null)
			{
				OnMoveableStopped(targetTile.Occupant);
			}
		}
	}
	/// <summary>
	/// Gets path and sends guard to the next appropriate patrol point
	/// </summary>
	protected void MoveToCurrentPatrolPoint()
	{
		List<TileRoot> path = null;

		Model.GetPath(CurrentTile,
			GetCurrentPatrolPoint(),
			out path);

		SetMoveablePath(path);
	}

	protected void CalculateReverseTargetPointIndex()
	{
		// Stepping twice after flipping skips the point just left. For example, heading to index 2
		// of 4 forwards, it becomes 1 then 0.
		isPatrollingForwards = !isPatrollingForwards;
		this.IncrementTargetPointIndex();
		this.IncrementTargetPointIndex();
	}

	protected void IncrementTargetPointIndex()
	{
		int incrementValue = isPatrollingForwards?1:-1;

		int proposedIndex = targetPatrolPointIndex + incrementValue;
		// Going below zero clamps to the first point and turns forward, so the step lands on index
		// 1. A ping-pong patrol turns back the same way past its last point.
		if(proposedIndex < 0)
		{
			targetPatrolPointIndex = 0;
			isPatrollingForwards = true;
			incrementValue = 1;
		}
		else if(patrolBehaviour == PatrolBehaviour.PingPong && proposedIndex >= patrolPoints.Count)
		{
			targetPatrolPointIndex = patrolPoints.Count - 1;
			isPatrollingForwards = false;
			incrementValue = -1;
		}

		// Modulo wraps forward loop patrols from the last point back to 0; an empty patrol list
		// throws here.
		targetPatrolPointIndex = (targetPatrolPointIndex + incrementValue) % patrolPoints.Count;
	}

	private TileRoot GetCurrentPatrolPoint()
	{
		return patrolPoints[targetPatrolPointIndex];
	}
	#endregion
}
