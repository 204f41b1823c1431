using UnityEngine;

/// <summary>
/// An object a SpawnableSpawner puts on its tile, facing the spawner's direction.
/// </summary>
public class SpawnableObject : MonoBehaviour
{
	protected ILevelModel model;
	protected TileRoot currentTile;
	protected MoveDirection currentDirection = MoveDirection.None;

	public TileRoot CurrentTile
	{
		get { return currentTile; }
	}

	protected virtual void OnDestroy()
	{
	}

	public virtual void SetupSpawnableObject(TileRoot rootTile, ILevelModel levelModel, MoveDirection spawnFacing)
	{
		currentTile = rootTile;
		model = levelModel;
		currentDirection = spawnFacing;
	}
}
