using UnityEngine;

/// <summary>
/// Spawns its prefab onto the tile it sits in; setting it up makes the first spawn.
/// </summary>
public class SpawnableSpawner : MonoBehaviour
{
	[SerializeField]
	protected SpawnableObject spawnableObjectPrefab;
	[SerializeField]
	protected MoveDirection spawnFacingDirection = MoveDirection.None;

	protected ILevelModel levelModel;
	private TileRoot parentTileRoot;

	protected TileRoot ParentTileRoot
	{
		get
		{
			if (parentTileRoot == null)
			{
				parentTileRoot = GetComponentInParent<TileRoot>();
			}
			return parentTileRoot;
		}
	}

	public void SetupSpawner(ILevelModel model)
	{
		levelModel = model;
		SpawnObject();
	}

	/// <summary>
	/// The spawned object claims the tile and stands on it.
	/// </summary>
	public virtual SpawnableObject SpawnObject()
	{
		SpawnableObject spawned = UnitySceneUtility.InstantiatePrefab(spawnableObjectPrefab, transform);
		ParentTileRoot.ClaimTile(spawned);
		spawned.transform.position = ParentTileRoot.transform.position;
		spawned.SetupSpawnableObject(ParentTileRoot, levelModel, spawnFacingDirection);
		return spawned;
	}
}
