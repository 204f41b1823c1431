using UnityEngine;
using System;

/// <summary>
/// The player's animations. Each Play method triggers its clip and calls back when the clip's
/// end event fires; the lever clips also call back when the lever moves.
/// </summary>
public class GiantsPlayerObjectAnimation : MonoBehaviour
{
	public enum PlayerAnimationState { Idle, Spawning, Pushing, Other }

	private const string IDLE_TRIGGER = "Idle";
	private const string WALK_TRIGGER = "Walk";
	private const string FACING_FRONT_BOOL = "FacingFront";
	private const string PUSHING_BOOL = "Pushing";
	private const string PULLING_BOOL = "Pulling";
	private const string SPAWN_TRIGGER = "Spawn";
	private const string EXIT_TRIGGER = "Exit";
	private const string BREAK_BLOCK_TRIGGER = "BreakBlock";
	private const string HOLE_STUMBLE_TRIGGER = "HoleStumble";
	private const string OVERWHELM_TRIGGER = "Overwhelm";
	private const string LEVER_PULL_TRIGGER = "LeverPull";
	private const string LEVER_PUSH_TRIGGER = "LeverPush";
	private const string LEVER_MOVED_FLAG = "LeverMoved";
	private const string ANIMATION_OVER_FLAG_FORMAT = "{0}AnimOver";

	[SerializeField]
	private MecanimController animationController;

	private PlayerAnimationState state = PlayerAnimationState.Idle;

	public void SetState(PlayerAnimationState newState)
	{
		state = newState;
		animationController.SetBool(PUSHING_BOOL, state == PlayerAnimationState.Pushing);
		if (state == PlayerAnimationState.Idle)
		{
			animationController.Trigger(IDLE_TRIGGER);
		}
	}

	/// <summary>
	/// Faces the direction and walks, or idles for None; the sprite is mirrored for North and
	/// South.
	/// </summary>
	public void SetAnimationDirection(MoveDirection dir)
	{
		if (dir == MoveDirection.None)
		{
			animationController.Trigger(IDLE_TRIGGER);
			return;
		}
		animationController.SetBool(FACING_FRONT_BOOL, GiantsUtils.IsFrontFacing(dir));
		Vector3 scale = animationController.transform.localScale;
		bool mirrored = dir == MoveDirection.North || dir == MoveDirection.South;
		scale.x = mirrored ? -Mathf.Abs(scale.x) : Mathf.Abs(scale.x);
		animationController.transform.localScale = scale;
		if (state != PlayerAnimationState.Pushing)
		{
			animationController.Trigger(WALK_TRIGGER);
		}
	}

	/// <summary>
	/// Keeps facing the pushed block; moving away from it pulls.
	/// </summary>
	public void SetPushingAnimationDirection(MoveDirection pushDirection, MoveDirection movingDirection)
	{
		SetAnimationDirection(pushDirection);
		animationController.SetBool(PULLING_BOOL, movingDirection != MoveDirection.None && movingDirection != pushDirection);
	}

	public void PlaySpawnAnimation(Action onFinished)
	{
		Play(SPAWN_TRIGGER, onFinished);
	}

	public void PlayExitAnimation(Action onFinished)
	{
		Play(EXIT_TRIGGER, onFinished);
	}

	public void PlayBreakBlockAnimation(Action onFinished)
	{
		Play(BREAK_BLOCK_TRIGGER, onFinished);
	}

	public void PlayHoleStumbleAnimation(Action onFinished)
	{
		Play(HOLE_STUMBLE_TRIGGER, onFinished);
	}

	public void PlayOverWhelmAnimation(Action onFinished)
	{
		Play(OVERWHELM_TRIGGER, onFinished);
	}

	public void PlayLeverPullAnimation(Action onLeverMoved, Action onFinished)
	{
		animationController.RegisterOneShot(LEVER_MOVED_FLAG, onLeverMoved);
		Play(LEVER_PULL_TRIGGER, onFinished);
	}

	public void PlayLeverPushAnimation(Action onLeverMoved, Action onFinished)
	{
		animationController.RegisterOneShot(LEVER_MOVED_FLAG, onLeverMoved);
		Play(LEVER_PUSH_TRIGGER, onFinished);
	}

	/// <summary>
	/// The clip of a trigger ends with the event "{trigger}AnimOver".
	/// </summary>
	private void Play(string trigger, Action onFinished)
	{
		animationController.RegisterOneShot(string.Format(ANIMATION_OVER_FLAG_FORMAT, trigger), onFinished);
		animationController.Trigger(trigger);
	}
}
