using UnityEngine;
using System;
using UnityEngine.Advertisements;

public class MountainSprite : MonoBehaviour
{
	#region Serialized Fields
	//ANIMATION BOOLS/TRIGGERS
	[SerializeField]
	private MecanimController spriteAnimationController;

	//INPUT LISTENERS
	[SerializeField]
	private EventSystemListener tapListener;

	//DIALOGUE ASSETS
	[SerializeField]
	private DialogueData interactionDialogue;
	#endregion

	#region Private Fields
	//ANIMATION BOOLS/TRIGGERS
	private string IDLE_TRIGGER = "Idle";
	private string FORCE_IDLE_RESET = "Idle_Reset";
	private string DISAPPEAR_TRIGGER = "Disappear";
	private string DEATH_TRIGGER = "Die";
	private string GIFT_TRIGGER = "Gift";
	private string TALK_TRIGGER = "Talk";
	private string GIFT_ANIMATION_OVER = "GiftAnimOver";
	private string DISAPPEAR_ANIMATION_OVER = "DisappearAnimOver";
	private string DEATH_ANIMATION_OVER = "DeathAnimOver";
	#endregion

	#region Public Events
	/// <summary>
	/// Handles when the player taps this mountain sprite
	/// </summary>
	public event Action OnMountainSpriteSelected;
	#endregion

	#region Public Properties
	public DialogueData InteractionDialogue
	{
		get
		{
			return this.interactionDialogue;
		}
	}
	#endregion

	#region MonoBehaviour Methods

	void Awake()
	{

	}

	void Start()
	{
		// Subscribed in Start and removed in OnDestroy; the listener must be assigned in the
		// inspector or both throw.
		this.tapListener.OnClick += HandleTapInteraction;

	}

	void OnDestroy()
	{
		this.tapListener.OnClick -= HandleTapInteraction;
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Initializes the mountain sprite.
	/// </summary>
	/// <param name="facingDirection">Direction the sprite will face when initialized.</param>
	public void Initialize(MoveDirection facingDirection)
	{
		// Resets to idle first so a sprite reused mid-animation starts from a known state before
		// its facing is set.
		this.spriteAnimationController.Trigger(FORCE_IDLE_RESET);
		Vector3 targetScale = this.spriteAnimationController.transform.localScale;
		// Only the sign of the x scale is read, so a mirrored sprite keeps its size; South mirrors
		// it, every other direction un-mirrors it.
		float spriteScale = Mathf.Sign(targetScale.x);

		if (facingDirection == MoveDirection.South)
		{
			targetScale.x = spriteScale > 0 ? -targetScale.x : targetScale.x;
		}
		else
		{
			targetScale.x = spriteScale < 0 ? -targetScale.x : targetScale.x;
		}

		this.spriteAnimationController.transform.localScale = targetScale;
	}

	/// <summary>
	/// Destroys the sprite with an animation.
	/// </summary>
	/// <param name="deathAnimationOver">Action executed when death animation finishes.</param>
	public void DestroySprite(Action deathAnimationOver = null)
	{
		if (deathAnimationOver != null)
		{
			// The callback is registered before the trigger so it is in place when the animation
			// raises its end event; it fires once and is then dropped.
			spriteAnimationController.RegisterOneShot(DEATH_ANIMATION_OVER, deathAnimationOver);
		}
		spriteAnimationController.Trigger(DEATH_TRIGGER);
	}

	/// <summary>
	/// Despawns the sprite with an animation.
	/// </summary>
	/// <param name="disappearAnimationOver">Action executed when disappear animation finishes.</param>
	public void Disappear(Action disappearAnimationOver = null)
	{
		if (disappearAnimationOver != null)
		{
			this.spriteAnimationController.RegisterOneShot(DISAPPEAR_ANIMATION_OVER, disappearAnimationOver);
		}
		spriteAnimationController.Trigger(DISAPPEAR_TRIGGER);
	}

	/// <summary>
	/// Triggers Start Talking animation
	/// </summary>
	public void StartTalking()
	{
		this.spriteAnimationController.Trigger(TALK_TRIGGER);
	}

	/// <summary>
	/// Triggers stop talking animation
	/// </summary>
	public void StopTalking()
	{
		this.spriteAnimationController.Trigger(IDLE_TRIGGER);
	}

	/// <summary>
	/// Triggers give gift animation
	/// </summary>
	/// <param name="giftAnimation">Action to be executed after the animation is over.</param>
	public void GiveGift(Action giftAnimation = null)
	{
		if(giftAnimation!=null)
		{
			// Registered as a one-shot, so each call to GiveGift needs its own callback.
			this.spriteAnimationController.RegisterOneShot(GIFT_ANIMATION_OVER,giftAnimation);
		}
		this.spriteAnimationController.Trigger(GIFT_TRIGGER);
	}

	#endregion



	#region Private Methods

	private void HandleTapInteraction(UnityEngine.EventSystems.PointerEventData data)
	{
		// Tapping with no subscriber does nothing.
		if(this.OnMountainSpriteSelected!=null)
		{
			this.OnMountainSpriteSelected();
		}
	}

	#endregion
}
