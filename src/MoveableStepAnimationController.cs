/*
 * Drives step-by-step walk animation for a moveable object. Each reported direction change sets
 * the front-facing bool, mirrors the sprite horizontally and switches between walk and idle
 * triggers, while the Move and Stop animation events swap the moveable's speed between its
 * original value and stepAnimationMovementSpeed.
 */
using UnityEngine;

public class MoveableStepAnimationController : MoveableObjectController
{
	#region Constants
	protected const string WALK_TRIGGER = "Walk";
	protected const string IDLE_ANIMATION_TRIGGER = "Idle";
	protected const string FORWARD_ANIMATION_BOOL = "FacingFront";
	#endregion

	#region Serialized Fields

	[SerializeField]
	protected MecanimController animationController;

	[SerializeField]
	protected float stepAnimationMovementSpeed;

	protected const string MOVE_FLAG = 	"Move";
	protected const string STOP_MOVE_FLAG = "Stop";

	#endregion

	#region Protected Fields

	//used while stepping, ensure the animation plays when its stopped
	protected bool isIdling = true;

	protected virtual void OnDirectionChange(MoveDirection moveDirection)
	{
		bool facingFront = GiantsUtils.IsFrontFacing(moveDirection);

		this.animationController.SetBool(FORWARD_ANIMATION_BOOL, facingFront);

		SetFacingDirection(moveDirection);

		SetMovementAnimation();
	}

	/// <summary>
	/// Calls alternate. After Walk fires, the next call triggers Idle even if the object is still
	/// moving, because isIdling is false, and only the call after that fires Walk again.
	/// </summary>
	protected virtual void SetMovementAnimation()
	{
		//Update animations assuming we're stepping;
		//also don't keep firing walk on hold - need to stop between
		if(this.Moveable.IsMoving&&isIdling)
		{
			animationController.Trigger(WALK_TRIGGER);
			isIdling = false;
		}
		else if(!isIdling)
		{
			animationController.Trigger(IDLE_ANIMATION_TRIGGER);
			isIdling = true;
		}
	}

	protected virtual void SetFacingDirection(MoveDirection newDirection)
	{
		Vector3 targetScale = animationController.transform.localScale;
		float spriteScale = Mathf.Sign(targetScale.x);

		// North and South force localScale.x negative, and East and West force it positive. For
		// example, x = 2 becomes -2 for North and stays 2 for East, while None keeps the scale as
		// it is.
		switch(newDirection)
		{
		case MoveDirection.North:
		case MoveDirection.South:
			targetScale.x = spriteScale > 0 ? -targetScale.x : targetScale.x;
			break;
		case MoveDirection.East:
		case MoveDirection.West:
			targetScale.x = spriteScale < 0 ? -targetScale.x : targetScale.x;
			break;
		default:
			break;
		}

		animationController.transform.localScale = targetScale;
	}
	#endregion
	private float originalMovementSpeed;
		#region MonoBehaviour Methods
	protected virtual void Start()
	{
		// This is captured in Start, so any speed set earlier becomes the value the Move event
		// restores.
		this.originalMovementSpeed = this.Moveable.moveSpeed;

		animationController.AddEvent(MOVE_FLAG,StartMotionAnimationEventHandler);
		animationController.AddEvent(STOP_MOVE_FLAG,StopMotionAnimationEventHandler);

		RegisterMoveableDirectionChange(OnDirectionChange);
	}

	protected virtual void OnDestroy()
	{
		animationController.RemoveEvent(MOVE_FLAG,StartMotionAnimationEventHandler);
		animationController.RemoveEvent(STOP_MOVE_FLAG,StopMotionAnimationEventHandler);
	}

	private void StartMotionAnimationEventHandler()
	{
		Moveable.moveSpeed = this.originalMovementSpeed;
	}

	private void StopMotionAnimationEventHandler()
	{
		Moveable.moveSpeed = this.stepAnimationMovementSpeed;
	}

	#endregion
}
