/*
 * Extends the giant spawn so the spawned controller receives this tile's patrol points and
 * behaviour and starts patrolling at once. The base spawn still records the object, so a level
 * reset destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PatrollingSpawnTileObject : GiantsSpawnTileObject
{
	[SerializeField]
	private List<TileRoot> patrolPoints;

	[SerializeField]
	private PatrollingObjectController.PatrolBehaviour patrolBehaviour;

	protected override void Awake()
	{
		base.Awake();
	}

	public override MoveableObjectController SpawnWithConfigurations(Transform moveableRoot, ILevelModel model)
	{
		// The spawned prefab is expected to carry a PatrollingObjectController; the cast relies on
		// that.
		PatrollingObjectController spawnedController = base.SpawnWithConfigurations(moveableRoot, model) as PatrollingObjectController;
		spawnedController.SetupPatrolObject(patrolPoints, patrolBehaviour);
		spawnedController.StartPatrolling();
		return spawnedController;
	}
}
