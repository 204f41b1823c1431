using UnityEngine;

/// <summary>
/// A tile object that is powered using an AbstractPowerSource script. When powered, the
/// wall explodes, revealing the tile behind it.
/// </summary>
public class ExplodingWallTileObject : AbstractPowerable, ITileSetModifiable
{
    /// <summary> 
    /// The trigger used to explode the wall.
    /// </summary>
    private const string EXPLOSION_TRIGGER = "Break";

	/// <summary>
	/// The trigger used to idle the wall.
	/// </summary>
	private const string IDLE_TRIGGER = "Idle";
    
    /// <summary>
    /// The explosion animation over flag.
    /// </summary>
    private const string EXPLOSION_ANIMATION_OVER_FLAG = "OnExplodeAnimationOver";
    
    /// <summary>
    /// Occurs when a wall explodes.
    /// </summary>
    public static event System.Action OnWallExplode;
    
    /// <summary>
    /// The wall's tile set prefab.
    /// </summary>
    [SerializeField]
    private TileSetPrefab wallTileSetPrefab;
    
    /// <summary>
    /// Whether the wall has exploded or not.
    /// </summary>
    private bool hasExploded;
    
    /// <summary>
    /// The tile reference.
    /// </summary>
    private TileRoot rootReference;

    private TileRoot RootReference
	{
        get
        {
            if (rootReference == null)
            {
                rootReference = GetComponentInParent<TileRoot>();
            }
            return rootReference;
        }
    }

	/// <summary>
	/// Registers listeners and claims the tile.
	/// </summary>
	private void Start()
	{
        wallTileSetPrefab.PrefabAnimationController.AddEvent(EXPLOSION_ANIMATION_OVER_FLAG, OnExplosionAnimationOver);
        LevelViewController.levelController.OnLevelReset += HandleLevelReset;
        RootReference.ClaimTile(this);
        // The wall claims its tile and raises a reach event, so the tile counts as occupied and
        // blocks movement.
        RootReference.OnTileReached(this);
	}

    /// <summary>
    /// Cleanup references that need cleanup.
    /// </summary>
    private void OnDestroy()
    {
        wallTileSetPrefab.PrefabAnimationController.RemoveEvent(EXPLOSION_ANIMATION_OVER_FLAG, OnExplosionAnimationOver);
        LevelViewController.levelController.OnLevelReset -= HandleLevelReset;
    }
    
    /// <summary>
	/// Sets the powered state of the wall; powering it explodes the wall.
	/// </summary>
	/// <param name="powerState">The powered state.</param>
	/// <param name="immediate">Whether the wall should be removed immediately.</param>
	public override void SetPoweredState(PowerState powerState, bool immediate = false)
	{
        if (powerState == PowerState.On)
        {
            if (immediate)
            {
                // An immediate power-on skips the animation and the OnWallExplode event, and
                // clears the tile directly.
                hasExploded = true;
                OnExplosionAnimationOver();
            } else if (!hasExploded)
            {
				Explode();
            }
        }
    }
    
    public void Explode()
    {
        hasExploded = true;
        wallTileSetPrefab.PrefabAnimationController.Trigger(EXPLOSION_TRIGGER);
		if (OnWallExplode != null)
		{
			OnWallExplode.Invoke();
		}	
    }
    
    /// <summary>
    /// Handles the explosion animation over.
    /// </summary>
    private void OnExplosionAnimationOver()
    {
        // The tile is released only when the animation ends, so the wall keeps blocking while it
        // breaks.
        RootReference.UnclaimTile(this);
        RootReference.OnTileExit(this);
        wallTileSetPrefab.gameObject.SetActive(false);
    }

    /// <summary>
    /// Handles the level reset.
    /// </summary>
    private void HandleLevelReset()
    {
        // A reset rebuilds the wall and takes the tile back. Powering it off has no effect.
        this.hasExploded = false;
        RootReference.ClaimTile(this);
        RootReference.OnTileReached(this);
		wallTileSetPrefab.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Sets the visual style using the tile set.
    /// </summary>
    /// <param name="tileSet"></param>
    public void ApplyTileSet(TileSet tileSet)
    {
        if (wallTileSetPrefab != null)
        {
            DestroyImmediate(wallTileSetPrefab.gameObject);
        }
        
		wallTileSetPrefab = UnitySceneUtility.InstantiatePrefab(ListUtils.RandomElement(tileSet.nonPushBlock), transform);
    }
}
