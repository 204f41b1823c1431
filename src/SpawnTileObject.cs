using UnityEngine;

/// <summary>
/// Spawns its prefab's mover onto the tile it sits in.
/// </summary>
public class SpawnTileObject : MonoBehaviour
{
	[SerializeField]
	private MoveableObjectController spawnPrefab;

	private TileRoot rootReference;

	protected TileRoot RootReference
	{
		get { return rootReference; }
	}

	protected virtual void Awake()
	{
		rootReference = GetComponentInParent<TileRoot>();
	}

	/// <summary>
	/// The mover is made under moveableRoot, given the model and put on this tile.
	/// </summary>
	public virtual MoveableObjectController SpawnWithConfigurations(Transform moveableRoot, ILevelModel model)
	{
		MoveableObjectController spawned = UnitySceneUtility.InstantiatePrefab(spawnPrefab, moveableRoot);
		spawned.Initialize(model, RootReference);
		return spawned;
	}
}
