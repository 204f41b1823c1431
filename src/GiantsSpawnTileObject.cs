/*
 * Keeps a reference to whatever the base spawn produced and destroys that object whenever the
 * level controller raises its reset event, so each reset clears the spawned giant.
 */
using UnityEngine;

public class GiantsSpawnTileObject : SpawnTileObject
{
	private MoveableObjectController spawnedObject;

	protected virtual void Start()
	{
		LevelViewController.levelController.OnLevelReset += HandleLevelReset;
	}

	protected virtual void OnDestroy()
	{
		LevelViewController.levelController.OnLevelReset -= HandleLevelReset;
	}

	public override MoveableObjectController SpawnWithConfigurations(Transform moveableRoot, ILevelModel model)
	{
		// Stored so HandleLevelReset can find the object later; a second spawn overwrites the
		// reference.
		spawnedObject = base.SpawnWithConfigurations(moveableRoot, model);
		return spawnedObject;
	}

	public virtual void HandleLevelReset()
	{
		if(spawnedObject != null) { Destroy(spawnedObject.gameObject); }
	}
}
