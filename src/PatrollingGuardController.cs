using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PatrollingGuardController : PatrollingObjectController, ISpikeable
{
	#region Private Constants
	private const string ATTACK_ANIMATION_TRIGGER = "Attack";
	private const string ATTACK_ANIMATION_HIT_TAG = "AttackHit";
	private const string DIE_ANIMATION_TRIGGER = "Die";
	private const string DEATH_ANIMATION_OVER_TAG = "DeathAnimationOver";
	#endregion

	#region Private Fields
	private PatrolState currentPatrolState;

	private PlayerController attackingPlayerController;
	#endregion

	#region Private Enums
	private enum PatrolState
	{
		Patrolling,Attacking,Dying
	}
	#endregion

	#region MonoBehaviour Methods

	void Awake()
	{

	}

	protected override void Start()
	{
		base.Start();

		this.animationController.AddEvent(DEATH_ANIMATION_OVER_TAG,HandleDeathAnimationOver);
		this.animationController.AddEvent(ATTACK_ANIMATION_HIT_TAG,AttackAnimationHit);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		this.animationController.RemoveEvent(DEATH_ANIMATION_OVER_TAG,HandleDeathAnimationOver);

		this.animationController.RemoveEvent(ATTACK_ANIMATION_HIT_TAG,AttackAnimationHit);
	}

	/// <summary>
	/// Handles when moveable stops moving, but is checking for whether it ran into the player
	/// </summary>
	protected override void OnMoveableStopped(object occupantBlock)
	{
		MoveableObject moveableObject = occupantBlock as MoveableObject;

		// A non-player occupant while patrolling reverses the patrol, and is ignored otherwise; only
		// the player is attacked.
		if(moveableObject==null||moveableObject.GetComponent<PlayerController>()==null)
		{
			if(this.currentPatrolState == PatrolState.Patrolling)
			{
				base.OnMoveableStopped(occupantBlock);
			}
			return;
		}

		PlayerController playerController = moveableObject.GetComponent<PlayerController>();
		StartCoroutine(AttackPlayer(playerController));
	}

	protected override void OnDirectionChange(MoveDirection moveDirection)
	{
		// Outside Patrolling, turns do not change facing or animation, so attacking and dying
		// poses hold.
		if(this.currentPatrolState == PatrolState.Patrolling)
		{
			bool frontFacing = GiantsUtils.IsFrontFacing(moveDirection);
			this.animationController.SetBool(FORWARD_ANIMATION_BOOL, frontFacing);

			SetFacingDirection(moveDirection);

			this.animationController.Trigger(WALK_TRIGGER);
		}
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Handles attacking the player object that the guard has moved directly into
	/// </summary>
	/// <returns>efficient loop</returns>
	/// <param name="playerObject">Player object to attack</param>
	private IEnumerator AttackPlayer(PlayerController playerObject)
	{
		if(currentPatrolState==PatrolState.Dying)
		{
			yield break;
		}
		this.currentPatrolState = PatrolState.Attacking;
		this.attackingPlayerController = playerObject;
		IGiantsPlayerActions playerActions = (IGiantsPlayerActions)playerObject;
		yield return new WaitForEndOfFrame();
		if(currentPatrolState==PatrolState.Dying)
		{
			yield break;
		}
		this.animationController.Trigger(ATTACK_ANIMATION_TRIGGER);
		yield break;
	}

	/// <summary>
	/// When the attack animation hits, attack player using their attack action
	/// </summary>
	private void AttackAnimationHit()
	{
		// An attack animation with no recorded target deals no damage.
		if(this.attackingPlayerController!=null)
		{
			(this.attackingPlayerController as IGiantsPlayerActions).AttackedBy(this);
		}
	}

	/// <summary>
	/// When death animation finishes, destroy this gameObject
	/// </summary>
	private void HandleDeathAnimationOver()
	{
		Destroy(this.gameObject);
	}
	#endregion

	public void RecieveSpikeAttack (SpikeTileObject spikeObject)
	{
		// Speed zero and loss of control freeze the guard where it is for the death animation.
		Moveable.moveSpeed = 0;
		this.hasControl = false;
		this.currentPatrolState = PatrolState.Dying;
		this.animationController.Trigger(DIE_ANIMATION_TRIGGER);
	}
}
