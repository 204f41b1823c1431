using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Ends the level when the player has collected the shard and reaches this tile.
/// </summary>
public class EndTileObject : AbstractPowerable, ITileSetModifiable, ITileListener
{
    public event Action OnEndTriggeredEvent;

    /// <summary>
    /// The powered animation trigger.
    /// </summary>
    private const string END_TILE_ACTIVE_TRIGGER = "Exit_Active";

	/// <summary>
	/// The unpowered animation trigger.
	/// </summary>
	private const string END_TILE_INACTIVE_TRIGGER = "Exit_InActive";

	/// <summary>
	/// The immediate modifier postfix.
	/// </summary>
	private const string IMMEDIATE_MODIFIER = "_Immediate";

    /// <summary>
    /// The shard collect trigger.
    /// </summary>
    private const string SHARD_COLLECT_TRIGGER = "Shard_Collected";

    /// <summary>
    /// The shard collect animation over flag.
    /// </summary>
    private const string SHARD_COLLECT_ANIMATION_OVER = "CollectAnimOver";

    /// <summary>
    /// The end tile overlay UI object.
    /// </summary>
    [SerializeField]
    private TileSetPrefab endTileOverlayUI;

    /// <summary>
    /// The shard that must be collected before exiting.
    /// </summary>
    [SerializeField]
    private TileSetPrefab giantShard;

    /// <summary>
    /// The power state of the object.
    /// </summary>
    [SerializeField]
    private PowerState powerState;

    #region ITileListener methods

    /// <summary>
    /// What to do when a listener enters the tile.
    /// </summary>
    /// <param name="occupant">The occupant.</param>
    void ITileListener.PerformEnterEventForOccupant(object occupant)
    {
        // An unpowered exit does nothing, and entering it does not end the level.
        if (powerState == PowerState.Off)
            return;
            
        MoveableObject occupantObject = occupant as MoveableObject;
        if (occupantObject == null)
            return;
            
        PlayerController player = occupantObject.GetComponent<PlayerController>();
        if (player != null)
        {
            // Input is locked before the ending animation starts, so the player cannot move during
            // the exit.
            EventDispatcher.PlayerLeavingLevel();
            occupantObject.ClearMovePath();
            player.hasControl = false;
            player.shouldAcceptUserInput = false;
            GiantsPlayerObjectAnimation animation = player.GetComponent<GiantsPlayerObjectAnimation>();
            StartCoroutine(PerformEndingAnimation(animation));
        }
    }
    
    /// <summary>
    /// What to do when a listener exits the tile.
    /// </summary>
    /// <param name="occupant">The occupant.</param>
    void ITileListener.PerformExitEventForOccupant(object occupant)
    {
    }
    #endregion

    #region MonoBehaviour methods
	/// <summary>
	/// Sets the initial power state.
	/// </summary>
	private void Awake()
	{
        // The serialized state becomes the base state, and the visual snaps to it with no
        // transition.
        SetBasePowerState(powerState);
        SetPoweredState(powerState, true);
	}
    
    /// <summary>
    /// Draws Gizmos.
    /// </summary>
    private void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(transform.position, TileConstants.TileSize * 0.25f);
	}
    #endregion

    #region AbstractPowerable methods

    /// <summary>
    /// Sets the powered state of the end tile.
    /// </summary>
    /// <param name="activeState">The powered state to set the object to.</param>
    /// <param name="immediate">Whether the object should immediately change states.</param>
	public override void SetPoweredState(PowerState activeState, bool immediate = false)
	{
        powerState = activeState;
        string animationTrigger = powerState == PowerState.On ? END_TILE_ACTIVE_TRIGGER : END_TILE_INACTIVE_TRIGGER;
		if (immediate)
		{
			animationTrigger += IMMEDIATE_MODIFIER;
		}
		// The active and inactive triggers each have an _Immediate variant, used for snapping
		// without animation.
		this.endTileOverlayUI.PrefabAnimationController.Trigger(animationTrigger);
	}
	#endregion

    #region ITileSetModifiable methods
    /// <summary>
    /// Sets the visual style using the tile set.
    /// </summary>
    /// <param name="tileSet"></param>
    public void ApplyTileSet(TileSet tileSet)
    {
        if (endTileOverlayUI != null)
        {
            DestroyImmediate(endTileOverlayUI.gameObject);
        }
        
        if (giantShard != null)
        {
			DestroyImmediate(giantShard.gameObject);
        }

		// The overlay and the shard are both rebuilt, so both must be present in the tile set.
		this.endTileOverlayUI = UnitySceneUtility.InstantiatePrefab(ListUtils.RandomElement(tileSet.endTiles), transform);
		this.giantShard = UnitySceneUtility.InstantiatePrefab(tileSet.giantShardObject, transform);
    }
    
    #endregion
    
    /// <summary>
    /// Performs the ending animation.
    /// </summary>
    /// <param name="playerAnimation">Player animation.</param>
    private IEnumerator PerformEndingAnimation(GiantsPlayerObjectAnimation playerAnimation)
    {
        // The first end-of-frame wait pushes the ending to after the current frame, once the
        // triggering move has been handled.
        yield return new WaitForEndOfFrame();
        
        bool shardAnimationPlaying = true;
        bool playerEndAnimationPlaying = true;
    
        playerAnimation.PlayExitAnimation(()=>{
            playerEndAnimationPlaying = false;
        });
        
        System.Action shardAnimationFinished = () =>
        {
            shardAnimationPlaying = false;
        };

        // The handler is registered before the trigger so a finish event raised right away is not
        // missed.
        this.giantShard.PrefabAnimationController.AddEvent(SHARD_COLLECT_ANIMATION_OVER, shardAnimationFinished);
        this.giantShard.PrefabAnimationController.Trigger(SHARD_COLLECT_TRIGGER);
        
        // The end event fires only after both the player and shard animations report done. If
        // either callback never fires, the level never ends.
        while (shardAnimationPlaying || playerEndAnimationPlaying)
        {
            yield return new WaitForEndOfFrame();    
        }

        if (OnEndTriggeredEvent != null)
        {
            OnEndTriggeredEvent();
        }
    }
}
