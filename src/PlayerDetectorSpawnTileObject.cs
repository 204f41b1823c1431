/*
 * Spawns a player-detecting enemy and gives it the level model, its starting direction and the
 * player's MoveableObject. If the player already exists, setup happens during the spawn; otherwise
 * setup waits for the next player spawn event.
 */
using UnityEngine;

public class PlayerDetectorSpawnTileObject : GiantsSpawnTileObject
{
	private PlayerDetectingEnemyController spawnedController;

	[SerializeField]
	private MoveDirection spawnDirection;

	protected override void Start()
	{
		base.Start();
	}

	public override MoveableObjectController SpawnWithConfigurations(Transform moveableRoot, ILevelModel model)
	{
		spawnedController = base.SpawnWithConfigurations(moveableRoot, model) as PlayerDetectingEnemyController;

		if(LevelViewController.levelController.Player != null)
		{
			MoveableObject playerMoveable = LevelViewController.levelController.Player.GetComponent<MoveableObject>();
			spawnedController.Setup(LevelViewController.levelController.LevelModel, spawnDirection, playerMoveable);
		} else {
			// Removing before adding keeps a single subscription if this tile spawns again before
			// the player appears.
			EventDispatcher.OnPlayerSpawn -= PlayerSpawnEventHandler;
			EventDispatcher.OnPlayerSpawn += PlayerSpawnEventHandler;
		}
		
		return spawnedController;
	}

	private void PlayerSpawnEventHandler(PlayerController player)
	{
		// Unsubscribes first, so the handler runs only once per pending spawn.
		EventDispatcher.OnPlayerSpawn -= PlayerSpawnEventHandler;
		MoveableObject playerMoveable = player.GetComponent<MoveableObject>();
		spawnedController.Setup(LevelViewController.levelController.LevelModel, spawnDirection, playerMoveable);
	}
}
