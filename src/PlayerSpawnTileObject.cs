/*
 * Spawns the player and plays an intro sequence. After the base spawn, the player is announced
 * through EventDispatcher and a coroutine locks input, sets the Spawning state, faces the
 * configured direction and plays the spawn animation. The animation's callback restores control
 * and sets Idle. ResetPlayerToSpawnTile reuses the same sequence.
 */
using UnityEngine;
using System.Collections;

public class PlayerSpawnTileObject : SpawnTileObject
{
	private PlayerController playerObjectController;

	[SerializeField]
	[Header("----- Player Tile Settings -----")]
	private MoveDirection spawnableMovementDirection = MoveDirection.None;

	private void Start()
	{
		if(spawnableMovementDirection == MoveDirection.None)
		{
			DebugUtils.LogWarning("Player spawn direction shouldn't be none.", 1);
		}
	}

	public override MoveableObjectController SpawnWithConfigurations(Transform moveableRoot, ILevelModel model)
	{
		playerObjectController = base.SpawnWithConfigurations(moveableRoot, model) as PlayerController;
		EventDispatcher.PlayerSpawning(playerObjectController);
		StartCoroutine(SpawnPlayerCharacterCoroutine());
		return playerObjectController;
	}

	private IEnumerator SpawnPlayerCharacterCoroutine()
	{
		GiantsPlayerObjectAnimation playerAnimator = playerObjectController.gameObject.GetComponent<GiantsPlayerObjectAnimation>();

		// Waiting until the end of the frame delays locking and facing until after the spawn frame
		// has run.
		yield return new WaitForEndOfFrame();

		playerObjectController.shouldAcceptUserInput = false;
		playerObjectController.hasControl = false;
		playerAnimator.SetState(GiantsPlayerObjectAnimation.PlayerAnimationState.Spawning);

		playerObjectController.SetMoveableDirection(spawnableMovementDirection);

		// Control comes back only through this completion callback, so input stays off until the
		// animation reports it has finished.
		playerAnimator.PlaySpawnAnimation(()=>
			{
				playerObjectController.shouldAcceptUserInput = true;
				playerObjectController.hasControl = true;
				playerAnimator.SetState(GiantsPlayerObjectAnimation.PlayerAnimationState.Idle);
			}
		);
	}

	/// <summary>
	/// Depends on an earlier SpawnWithConfigurations call, since that is where
	/// playerObjectController is set.
	/// </summary>
	public void ResetPlayerToSpawnTile()
	{
		playerObjectController.SetMoveableLocation(RootReference);

		StartCoroutine(SpawnPlayerCharacterCoroutine());
	}
}
