using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A switch that can be turned on and off and thereby power power receivers.
/// </summary>
public class LeverSwitch : AbstractPowerSource, ITileSetModifiable
{
	private const string SWITCH_ON_TRIGGER = "Switch_On";
	private const string IMMEDIATE_POSTFIX = "_Immediate";
	private const string SWITCH_OFF_TRIGGER = "Switch_Off";
	private const string ON_ANIMATION_OVER_FLAG = "On_Animation_Over";
	/// <summary>
	/// These two flags are declared but not used in this class.
	/// </summary>
	private const string OFF_ANIMATION_OVER_FLAG = "Off_Animation_Over";

    /// <summary>
    /// The UI that controls the switch object.
    /// </summary>
    [SerializeField]
    [Header("----- Switch UI Controls -----")]
    private TileSetPrefab tileSetUI;

    /// <summary>
    /// The attach direction.
    /// </summary>
    [SerializeField]
    private MoveDirection attachDirection;

	/// <summary>
	/// The parent tile root.
	/// </summary>
	private TileRoot parentTileRoot;
    
    /// <summary>
    /// The TileRoot the object exists in.
    /// </summary>
    private TileRoot ParentTileRoot
    {
        get
        {
            // Lazy lookup lets the property work even when it is used before Awake has run.
            if (parentTileRoot == null)
            {
                parentTileRoot = GetComponentInParent<TileRoot>();
            }
            return parentTileRoot;
        }
    }

	/// <summary>
	/// Caches the the parent's tile root.
	/// </summary>
	private void Awake()
	{
        if (parentTileRoot == null)
        {
            parentTileRoot = GetComponentInParent<TileRoot>();
        }
	}

    /// <summary>
    /// Setup event listeners.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        this.tileSetUI.PrefabEventListener.OnClick += OnLeverSelected;
		// This moves the lever one tile in the attach direction. For example, with a TileSize of 1
		// and a direction vector of (1, 0), localPosition shifts by (1, 0). This runs once per
		// Start, so the offset is cumulative if Start is called again.
		this.transform.localPosition += TileUtils.GetDirectionVector(this.attachDirection) * TileConstants.TileSize;
		// Immediate mode snaps the visual to the initial power state with no transition animation.
		this.SetAnimationState(true);
    }
    
    /// <summary>
    /// Cleanup event listeners.
    /// </summary>
    protected override void OnDestroy()
    {
        tileSetUI.PrefabEventListener.OnClick -= OnLeverSelected;
        base.OnDestroy();
    }

    /// <summary>
    /// Sets the powering state of power receivers to the powered state.
    /// </summary>
    /// <param name="newPowerState">The new powered state.</param>
    protected override void SetPoweringState(PowerState newPowerState)
    {
        // Setting the same state again is a no-op, so receivers and animation are not retriggered.
        if (newPowerState != CurrentPowerState)
        {
            this.CurrentPowerState = newPowerState;
			// The animated (non-immediate) transition runs here because this change comes from the
			// player, unlike a reset.
			this.SetAnimationState(false);

            // set powering state of outputs
            for (int i = 0; i < powerableObjects.Count; ++i)
            {
                this.powerableObjects[i].SetPoweredState(CurrentPowerState);
            }
        }
    }

	/// <summary>
	/// Resets the power source.
	/// </summary>
	public override void ResetPowerSource()
	{
		base.ResetPowerSource();
		// After a reset the visual snaps straight to the base state instead of animating.
		this.SetAnimationState(true);
	}

	/// <summary>
	/// Sets the animation state.
	/// </summary>
	/// <param name="immediate">Set to immediate state if <c>true</c>.</param>
	private void SetAnimationState(bool immediate)
	{
		string animationState = this.CurrentPowerState == PowerState.On ? SWITCH_ON_TRIGGER : SWITCH_OFF_TRIGGER;
		if (immediate) {
			animationState += IMMEDIATE_POSTFIX;
		}
		this.tileSetUI.PrefabAnimationController.Trigger(animationState);
	}
    
    /// <summary>
    /// Apply a random lever sprite from the TileSet.
    /// </summary>
    /// <param name="tileSet"></param>
    public void ApplyTileSet(TileSet tileSet)
    {
        if (tileSetUI != null)
        {
            // DestroyImmediate is used so the old UI is gone before the replacement is created,
            // including in edit mode.
            Object.DestroyImmediate(tileSetUI.gameObject);
        }
        
        tileSetUI = UnitySceneUtility.InstantiatePrefab(ListUtils.RandomElement(tileSet.leverPrefabs), this.transform);
    }

    /// <summary>
    /// Handles when the lever UI is selected
    /// </summary>
    private void OnLeverSelected(PointerEventData pointerEvent)
    {
        // Only a player standing on the lever's own tile can use it; taps from anywhere else are
        // ignored.
        MoveableObject moveableObject = ParentTileRoot.Occupant as MoveableObject;
        if (moveableObject != null && moveableObject.CompareTag("Player"))
        {
			// The player turns to face the lever before the animation plays.
			moveableObject.CurrentDirection = attachDirection;
            PlayerController playerController = moveableObject.GetComponent<PlayerController>();
            GiantsPlayerObjectAnimation animation = moveableObject.GetComponent<GiantsPlayerObjectAnimation>();
            
            System.Action onPlayerAnimationFinished = () => { 
                    playerController.shouldAcceptUserInput = true;
                    playerController.hasControl = true;
            };
            
            // Input stays locked until the player animation reports it has finished. If that
            // callback never fires, the player stays locked.
            playerController.shouldAcceptUserInput = false;
            playerController.hasControl = false;
            if (CurrentPowerState == PowerState.On)
            {
                // Pull when the lever is on, push when it is off. The toggle is passed as a
                // callback, so power changes at the animation's chosen moment.
                animation.PlayLeverPullAnimation(TogglePowerState, onPlayerAnimationFinished);
            } else 
            {
                animation.PlayLeverPushAnimation(TogglePowerState, onPlayerAnimationFinished);
            }
        }
    }
    
	/// <summary>
	/// Toggles the state of power.
	/// </summary>
    private void TogglePowerState()
    {
        if (CurrentPowerState == PowerState.On)
        {
            SetPoweringState(PowerState.Off);
        } else
        {
            SetPoweringState(PowerState.On);
        }
    }
}
