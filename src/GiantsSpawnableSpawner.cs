using UnityEngine;

/// <summary>
/// A GiantsSpawnableSpawner is a specific SpawnableSpawner who only spawns 
/// GiantsSpawnableObjects.
/// </summary>
public class GiantsSpawnableSpawner : SpawnableSpawner, ITileSetModifiable
{
    /// <summary>
    /// The cached GiantsSpawnableObject to be spawned in at runtime.
    /// </summary>
    private GiantsSpawnableObject giantsSpawnableObject;

    /// <summary>
    /// The tile set to apply to the spawnable when spawning.
    /// </summary>
    [SerializeField]
    private TileSet spawnUsingTileSet;

    /// <summary>
    /// The cached spawned SpawnableObject.
    /// </summary>
    private SpawnableObject spawnedObject;

	/// <summary>
	/// Caches the giantsSpawnableObject.
	/// </summary>
	private void Awake()
	{
        // Null when the serialized prefab is not a GiantsSpawnableObject.
        giantsSpawnableObject = spawnableObjectPrefab as GiantsSpawnableObject;
	}

    /// <summary>
    /// Register for the LevelController's OnLevelReset event.
    /// </summary>
    private void Start()
    {
        LevelViewController.levelController.OnLevelReset += HandleLevelReset;
    }

    /// <summary>
    /// Destructor.
    /// </summary>
    protected virtual void OnDestroy()
    {
        LevelViewController.levelController.OnLevelReset -= HandleLevelReset;

        // De-register the onspawnabledestroyed listener from the spawned instance, the object
        // SpawnObject subscribes to.
        GiantsSpawnableObject spawnedGiantsObject = this.spawnedObject as GiantsSpawnableObject;
        if (spawnedGiantsObject != null) {
            spawnedGiantsObject.OnSpawnableObjectDestroyed -= HandleSpawnableDestroyed;
        }
    }

    /// <summary>
    /// Spawns the object into the level.
    /// </summary>
    /// <returns>The object that was spawned.</returns>
    public override SpawnableObject SpawnObject()
    {
        if (spawnableObjectPrefab == null)
        {
            DebugUtils.LogError("SpawnableSpawner is set to spawn nothing at " + transform.position);
            return null;
        }

        // Refusing occupied tiles keeps one occupant per tile; ClaimTile below assumes the tile is
        // free.
        if (this.ParentTileRoot.IsOccupied) {
            DebugUtils.LogError("Cannot spawn object in occupied tile.");
            return null;
        }

        // The cast yields null for a prefab of another SpawnableObject type, and the next line
        // would then throw.
        GiantsSpawnableObject spawnedGiantsObject = UnitySceneUtility.InstantiatePrefab(spawnableObjectPrefab, this.transform) as GiantsSpawnableObject;  

		spawnedGiantsObject.OnSpawnableObjectDestroyed += HandleSpawnableDestroyed;
		
		// The tile is claimed before SetupSpawnableObject, so the object starts in a tile already
		// marked as its own.
		this.ParentTileRoot.ClaimTile(spawnedGiantsObject);
		spawnedGiantsObject.transform.position = this.ParentTileRoot.transform.position;
		spawnedGiantsObject.ApplyTileSet(this.spawnUsingTileSet);
		spawnedGiantsObject.SetupSpawnableObject(this.ParentTileRoot, this.levelModel, this.spawnFacingDirection);

		// cache the spawned object so it can be removed on level reset
		this.spawnedObject = spawnedGiantsObject;
		
        return spawnedGiantsObject;
    }

    /// <summary>
    /// Handles when the spawned object is destroyed.
    /// </summary>
    /// <param name="destroyedObject">The object that was destroyed.</param>
    protected virtual void HandleSpawnableDestroyed(GiantsSpawnableObject destroyedObject)
    {
        // Clearing the cache stops HandleLevelReset from destroying an object that is already
        // gone.
        this.spawnedObject = null;
    }

    /// <summary>
    /// Handles when the level is reset.
    /// </summary>
    protected virtual void HandleLevelReset()
    {
        if (this.spawnedObject != null) {
            // Only the most recent spawn is tracked; earlier spawns from this spawner are not
            // destroyed on reset.
            Object.Destroy(spawnedObject.gameObject);
        }
    }

    /// <summary>
    /// Applies a tile set to the spawnabel object when it is spawned.
    /// </summary>
    /// <param name="tileSet">Tile set.</param>
    public void ApplyTileSet(TileSet tileSet) {
        // Takes effect only on later spawns; an object already spawned keeps its tile set.
        spawnUsingTileSet = tileSet;
    }
}
