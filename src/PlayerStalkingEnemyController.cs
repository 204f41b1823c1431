/*
 * Chases the player once detected, then returns to its spawn tile when the chase ends. Detection
 * only sets the Chasing state; the path is built in OnPlayerMovement as the player reaches tiles.
 * The moveable's stop, reported as a None direction change, decides between attacking the player
 * ahead and heading home. An attack runs through the Attack animation, whose AttackHit event
 * damages the player; a spike hit switches to Dying, and the DeathAnimationOver event destroys the
 * object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlayerStalkingEnemyController : PlayerDetectingEnemyController, ISpikeable
{

		#region Private Constants
	private const string ATTACK_ANIMATION_TRIGGER = "Attack";
	private const string ATTACK_ANIMATION_HIT_TAG = "AttackHit";
	private const string DIE_ANIMATION_TRIGGER = "Die";
	private const string DEATH_ANIMATION_OVER_TAG = "DeathAnimationOver";
	#endregion

	#region Protected Methods

	protected override void Start()
	{
		base.Start();

		// These are static dispatcher events; OnDestroy removes these handlers so they stop
		// reaching a destroyed object.
		EventDispatcher.OnPlayerLeavingLevel += StopChasing;
		EventDispatcher.OnPlayerActivatedWarpTile += StopChasing;

		this.animationController.AddEvent(DEATH_ANIMATION_OVER_TAG,HandleDeathAnimationOver);

		this.animationController.AddEvent(ATTACK_ANIMATION_HIT_TAG, HandleAttackHitAnimation);
	}


	protected override void OnDestroy()
	{
		base.OnDestroy();

		if(this.playerMoveableObject!=null)
		{
			this.playerMoveableObject.OnReachedTileEvent-=OnPlayerMovement;
		}

		EventDispatcher.OnPlayerLeavingLevel -= StopChasing;
		EventDispatcher.OnPlayerActivatedWarpTile -= StopChasing;

		this.animationController.RemoveEvent(ATTACK_ANIMATION_HIT_TAG,HandleAttackHitAnimation);
		this.animationController.RemoveEvent(DEATH_ANIMATION_OVER_TAG,HandleDeathAnimationOver);
	}

	/// <summary>
	/// Called when the player moves and reaches a new tile.
	/// </summary>
	/// <param name="newPlayerTile">New tile the player has reached.</param>
	private void OnPlayerMovement(TileRoot newPlayerTile)
	{
		if(currentState == StalkingState.Chasing)
		{
			// An empty queue means no trail is being followed yet, so a full path to the player's
			// tile is queued. Otherwise only the newly reached tile is appended, so the stalker
			// retraces the player's steps instead of re-pathing.
			if(playerPath.Count==0)
			{
				List<TileRoot> pathToPlayer;
				this.Model.GetPath(this.CurrentTile, playerMoveableObject.CurrentTileRoot, out pathToPlayer);

				for(int i = 0; i < pathToPlayer.Count; i++)
				{
					playerPath.Enqueue(pathToPlayer[i]);
				}
				
				this.animationController.Trigger(WALK_TRIGGER);
			}
			else
			{
				playerPath.Enqueue(newPlayerTile);
			}
			mostRecentPlayerTile = newPlayerTile;
			this.Moveable.SetPath(playerPath);
		}
	}

	protected override void OnDirectionChange(MoveDirection moveDirection)
	{
		if(currentState!=StalkingState.Chasing&&currentState!=StalkingState.Returning)
		{
			return;
		}

		if(moveDirection==MoveDirection.None)
		{
			//When we stop moving, check to see if we've stopped directly in front of the player
			TileRoot adjacentTile = Model.GetAdjacentTile(Moveable.CurrentTileRoot,currentlyFacingDirection);
			// This check must run before SetFacingDirection below, which stores None as the facing
			// direction; until then the field still holds the last direction moved.
			if(adjacentTile == playerMoveableObject.CurrentTileRoot)
			{
				playerPath.Clear();
				// StartCoroutine runs the coroutine up to its first yield at once, so the state is
				// already Attacking by the walk-trigger check below.
				StartCoroutine(HandleHittingPlayer());
			}
			else
			{
				// This is also reached when a return trip ends. StopChasing then does nothing
				// because the state is Returning, which PlayerDetected still accepts to start a
				// new chase.
				StopChasing();
			}
		}
		else
		{
			currentlyFacingDirection = moveDirection;
		}

		SetFacingDirection(moveDirection);
		bool isFrontFacing = GiantsUtils.IsFrontFacing(moveDirection);
		this.animationController.SetBool(FORWARD_ANIMATION_BOOL,isFrontFacing);

		//Player is switching between back and front facing while chasing or returning. re-trigger walk animation
		if(facingFront!=isFrontFacing)
		{
			if(currentState==StalkingState.Chasing||currentState==StalkingState.Returning)
			{
				this.animationController.Trigger(WALK_TRIGGER);
			}
		}
		facingFront = isFrontFacing;
		//force animation update
		SetMovementAnimation();
	}
	#endregion

	#region Private Enums

	private enum StalkingState{Waiting,Chasing,Returning,Attacking,Dying};
	#endregion

	#region Private Fields
	private Queue<TileRoot> playerPath;

	private bool wasTriggeredByPlayer;
	private StalkingState currentState = StalkingState.Waiting;
	private TileRoot mostRecentPlayerTile;
	/// <summary>
	/// Holds front or back facing as seen at the previous direction change; it starts false.
	/// </summary>
	private bool facingFront = false;
	#endregion

	#region Private Methods
	/// <summary>
	/// Handles damaging the player when in an attack position.
	/// </summary>
	/// <returns>efficient co-routine for yield</returns>
	private IEnumerator HandleHittingPlayer()
	{
		if(currentState == StalkingState.Dying)
		{
			yield break;
		}
		currentState = StalkingState.Attacking;
		yield return new WaitForEndOfFrame();
		// Checked again after the frame wait, so a spike hit landing meanwhile cancels the attack.
		if(currentState == StalkingState.Dying)
		{
			yield break;
		}
		this.animationController.Trigger(ATTACK_ANIMATION_TRIGGER);
	}

	/// <summary>
	/// Handles the attack animation moment when damage is dealt.
	/// </summary>
	private void HandleAttackHitAnimation()
	{
		playerMoveableObject.GetComponent<IGiantsPlayerActions>().AttackedBy(this);
	}

	#endregion

	#region Public Methods

	public override void Setup (ILevelModel model, MoveDirection facingDirection, MoveableObject playerObject)
	{
		base.Setup (model, facingDirection, playerObject);

		playerObject.OnReachedTileEvent += OnPlayerMovement;
		OnDirectionChange(facingDirection);

		this.playerPath = new Queue<TileRoot>();
	}

	#endregion

	#region Protected Methods

	protected override void PlayerDetected (TileRoot detectedOnTile)
	{
		if(this.currentState==StalkingState.Waiting||this.currentState==StalkingState.Returning)
		{
			this.currentState = StalkingState.Chasing;

			this.mostRecentPlayerTile = detectedOnTile;
		}
	}

	/// <summary>
	/// Abandons chase and begins returning home
	/// </summary>
	protected virtual void StopChasing()
	{
		if(currentState == StalkingState.Chasing)
		{
			// The state changes even if no path home is found, in which case the moveable keeps
			// its current path.
			currentState = StalkingState.Returning;

			this.mostRecentPlayerTile = null;

			List<TileRoot> pathToHome;
			if(Model.GetPath(CurrentTile, spawnTileRoot, out pathToHome))
			{
				this.Moveable.ClearMovePath();
				this.Moveable.SetPath(pathToHome);
			}
		}
	}

	#endregion

	#region Private Methods

	private void HandleDeathAnimationOver()
	{
		Destroy(this.gameObject);
	}
	#endregion

	#region ISpikeable implementation

	public void RecieveSpikeAttack (SpikeTileObject spikeObject)
	{
		// Dying makes OnDirectionChange, PlayerDetected and OnPlayerMovement ignore later events,
		// and stops a pending attack coroutine from firing.
		this.currentState = StalkingState.Dying;
		this.animationController.Trigger(DIE_ANIMATION_TRIGGER);
	}

	#endregion
}
