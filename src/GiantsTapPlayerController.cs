/*
 * Tap-driven player that can walk, or push and pull one attached block along a line. A block
 * attaches through AttachPushableObject, which swaps in the push speed and subscribes
 * MoveAttachedPushableObject, so every movement delta of the player is copied to the block. While
 * a block is attached, tile taps go to HandleTileSelectedWhilePushing, which moves the block's
 * tile claim and gives the player a one-tile path. DetachPushableObject undoes the subscription
 * and the speed. Movement events from MoveableObject drive the facing, stumble and idle
 * animations.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(GiantsPlayerObjectAnimation), typeof(MoveableObject))]
public class GiantsTapPlayerController : TapPlayerController, IPusherObject, ISpikeable, IGiantsPlayerActions {
	
	public event System.Action OnPlayerOverwhelmed;
	#region Instance Variables
	#region Private
	
	[SerializeField]
	private float playerPushSpeed = 200f;
	
	private PushableTileObject currentlyPushingObject;
	GiantsPlayerObjectAnimation giantsPlayerVisuals;
	MoveableObject playerMoveableObject;
	
	/// <summary>
	/// Walking speed read in Start; it is restored on detach and on unfreeze when no block is
	/// attached.
	/// </summary>
	private float originalPlayerSpeed;
	#endregion
	
	#region Accessors
	
	GiantsPlayerObjectAnimation IGiantsPlayerActions.PlayerAnimator {
		get {
			return giantsPlayerVisuals;
		}
	}
	
	public bool HasPushableAttached {
		get {
			return currentlyPushingObject != null;
		}
	}
	#endregion
	#endregion
	
	#region MonoBehaviour
	protected virtual void Start() {
		giantsPlayerVisuals = GetComponent<GiantsPlayerObjectAnimation>();
		playerMoveableObject = GetComponent<MoveableObject>();
		playerMoveableObject.OnMoveDirectionChangedEvent += HandleMoveableDirectionChange;
		playerMoveableObject.OnStoppedEarlyEvent += HandleMovementInterrupted;
		originalPlayerSpeed = playerMoveableObject.moveSpeed;
	}

	protected virtual void OnDestroy() {
		playerMoveableObject.OnMoveDirectionChangedEvent -= HandleMoveableDirectionChange;
		playerMoveableObject.OnStoppedEarlyEvent -= HandleMovementInterrupted;
	}
	#endregion
	#region Public
	/// <summary>
	/// A second block is ignored while one is attached. The facing comes from the player's position
	/// toward the block's.
	/// </summary>
	public void AttachPushableObject(PushableTileObject wantsToBePushed) {
		if (currentlyPushingObject == null) {
			giantsPlayerVisuals.SetState(GiantsPlayerObjectAnimation.PlayerAnimationState.Pushing);
			currentlyPushingObject = wantsToBePushed;
			currentlyPushingObject.OnPushableObjectTapped += HandlePushableObjectTapped;
			Moveable.OnMoveableObjectMoved += MoveAttachedPushableObject;
			playerMoveableObject.moveSpeed = playerPushSpeed;
			
			MoveDirection pushDirection = TileUtils.DirectionFromTo(transform.position, wantsToBePushed.transform.position);
			giantsPlayerVisuals.SetAnimationDirection(pushDirection);
		}
	}
	
	/// <summary>
	/// Refuses both a block other than the attached one and any detach while the player is moving,
	/// so the block is never dropped between tiles; true only when the block was actually released.
	/// </summary>
	public bool DetachPushableObject(PushableTileObject wantsToBeRemoved) {
		if (currentlyPushingObject != wantsToBeRemoved) {
			DebugUtils.LogError(string.Format("Trying to remove pushable tile object {0} which doesn't match attached pushable object {1}", currentlyPushingObject != null ? currentlyPushingObject.name : "none", wantsToBeRemoved.name), 1);
			return false;
		}
		
		if (Moveable.IsMoving) {
			return false;
		}
		giantsPlayerVisuals.SetState(GiantsPlayerObjectAnimation.PlayerAnimationState.Idle);
		currentlyPushingObject.OnPushableObjectTapped -= HandlePushableObjectTapped;
		Moveable.OnMoveableObjectMoved -= MoveAttachedPushableObject;
		currentlyPushingObject = null;
		playerMoveableObject.moveSpeed = originalPlayerSpeed;
		return true;
	}
	
	public void DetatchCurrentlyPushingObject() {
		if (currentlyPushingObject != null) {
			DetachPushableObject(currentlyPushingObject);
		}
	}
	
	public void HandlePushableObjectTapped() {
		if (IsMoveableMoving || !HasPushableAttached) {
			return;
		}
	}
	
	/// <summary>
	/// Adds the player's movement delta to the block, so both shift by the same amount; for example
	/// a player step of (0.1, 0, 0) moves the block by (0.1, 0, 0). It is subscribed only while a
	/// block is attached, so currentlyPushingObject is set whenever it runs.
	/// </summary>
	public void MoveAttachedPushableObject(Vector3 moveAmount) {
		Vector3 oldPosition = currentlyPushingObject.transform.position;
		oldPosition += moveAmount;
		currentlyPushingObject.transform.position = oldPosition;
	}
	#endregion
	#region Protected
	/// <summary>
	/// Ignored while input is locked, for example during the break-wall or hole-stumble sequences.
	/// </summary>
	protected override void HandleTileSelected(TileRoot tile) {
		if (!shouldAcceptUserInput) {
			return;		
		}
		if (HasPushableAttached) {
			HandleTileSelectedWhilePushing(tile);
		}
		else {
			base.HandleTileSelected(tile);
			tile.GetComponent<TileHighlighter>().Highlight();
		}
	}
	
	protected void HandleTileSelectedWhilePushing(TileRoot tile) {
		if (IsMoveableMoving) {
			return;
		}
		List<TileRoot> pathToTile;
		// The path starts from the block's tile, not the player's, because the block decides which
		// way the pair can go.
		Model.GetPath(currentlyPushingObject.CurrentTile, tile, out pathToTile);
		
		// Then our tapped tile is not valid, return out!
		if (pathToTile == null || pathToTile.Count == 0) {
			return;
		}
		
		// Get the direction towards our target from the pushing object's perspective, not the players
		TileRoot secondPosition = pathToTile[0];
		MoveDirection desiredDirection = TileUtils.DirectionFromTo(currentlyPushingObject.CurrentTile.transform.position, secondPosition.transform.position);
	
		// Check to see if the direction is proper for the pushing object first
		if (currentlyPushingObject.IsValidMoveDirection(desiredDirection)) {
			List<TileRoot> moveTileRoot;
			// Push case: the next tile is not the player's, so the block's claim moves there at
			// once and the player walks into the block's old tile; for a player at A, a block at B
			// and a tap past B, the block claims C and the player's path is [B].
			if (secondPosition != CurrentTile) {
				moveTileRoot = new List<TileRoot>();
				moveTileRoot.Add(currentlyPushingObject.CurrentTile);
				
				currentlyPushingObject.UnclaimCurrentTile();
				currentlyPushingObject.ClaimTile(secondPosition);
				
				secondPosition.GetComponent<TileHighlighter>().Highlight();
			}
			
			else {
				// otherwise the pushed object moves into the player's tile. In this state we identify the tile behind the player
				secondPosition = Model.GetAdjacentTile(CurrentTile, desiredDirection);
				// With no tile behind the player there is nowhere to step back to, so nothing moves.
				if (secondPosition == null) {
					return;
				}
				
				moveTileRoot = new List<TileRoot>();
				moveTileRoot.Add(Model.GetAdjacentTile(CurrentTile, desiredDirection));
				
				// Add a delegate that will move our pusher once this tile is free
				MoveableObject.TileDelegate claimTileWhenFreeDelegate = null;
				// The block may only claim the player's tile after the player has left it, so this
				// runs on OnLeavingTileEvent, removes itself so it fires once, and drops the
				// player's claim before the block claims the tile.
				claimTileWhenFreeDelegate = delegate(TileRoot root) { 
					Moveable.OnLeavingTileEvent -= claimTileWhenFreeDelegate;
					root.UnclaimTile(playerMoveableObject);
					currentlyPushingObject.UnclaimCurrentTile();
					currentlyPushingObject.ClaimTile(root);
				};
				Moveable.OnLeavingTileEvent += claimTileWhenFreeDelegate;
				
				secondPosition.GetComponent<TileHighlighter>().Highlight();
			}
			// Only the player follows a path; the block moves by the copied deltas.
			Moveable.SetPath(moveTileRoot);
		}
	}
	#endregion
	#region Interface implementations
	#region ISpawnableObject
	/// <summary>
	/// Frozen means no path, no direction and zero speed; unfreezing restores the push speed while a
	/// block is attached, else the walking speed captured in Start.
	/// </summary>
	public void SetFrozen(bool shouldBeFrozen) {
		if (shouldBeFrozen) {
			Moveable.ClearMovePath();
			Moveable.CurrentDirection = MoveDirection.None;
			Moveable.moveSpeed = 0f;
		}
		else {
			Moveable.moveSpeed = HasPushableAttached ? playerPushSpeed : originalPlayerSpeed;
		}
	}
	#endregion
	#region ISpikeable
	/// <summary>
	/// OnPlayerOverwhelmed is raised from the animation callback, so listeners run only after the
	/// overwhelm animation has played.
	/// </summary>
	public void AttackedBy(Component attackingObject) {
		giantsPlayerVisuals.PlayOverWhelmAnimation(
			delegate {	
				if (OnPlayerOverwhelmed != null) {
					OnPlayerOverwhelmed();
				}	
			}
		);
	}
	
	public void RecieveSpikeAttack(SpikeTileObject spikeObject) {
		AttackedBy(spikeObject);
	}
	#endregion
	#region Private
	/// <summary>
	/// A stop in front of a hole while not pushing plays the stumble, with input and control locked
	/// until its callback restores them and sets Idle; State Other is set after the animation call.
	/// Any other early stop clears the remaining path.
	/// </summary>
	private void HandleMovementInterrupted(TileRoot targetTileRoot) {
		if (currentlyPushingObject == null && targetTileRoot.Occupant is HoleTileObject) {
			shouldAcceptUserInput = false;
			hasControl = false;
			giantsPlayerVisuals.PlayHoleStumbleAnimation(delegate {
				shouldAcceptUserInput = true;
				hasControl = true;
				giantsPlayerVisuals.SetState(GiantsPlayerObjectAnimation.PlayerAnimationState.Idle);	
			});
			giantsPlayerVisuals.SetState(GiantsPlayerObjectAnimation.PlayerAnimationState.Other);
		}
		else {
			playerMoveableObject.ClearMovePath();
			giantsPlayerVisuals.SetState(GiantsPlayerObjectAnimation.PlayerAnimationState.Idle);		
		}
	}
	
	/// <summary>
	/// While pushing, the animation direction stays fixed from the player to the block, and the
	/// movement direction tells whether the player is pushing or pulling.
	/// </summary>
	private void HandleMoveableDirectionChange(MoveDirection movingDirection) {
		if (currentlyPushingObject == null) {
			giantsPlayerVisuals.SetAnimationDirection(movingDirection);
		}
		else {
			MoveDirection pushDirection = TileUtils.DirectionFromTo(CurrentTile, currentlyPushingObject.CurrentTile);
			giantsPlayerVisuals.SetPushingAnimationDirection(pushDirection, movingDirection);
			
			// Users have requested the box rubber band to the center, this call will cover the case when a stop command is issued mid transition between two tiles
			if (movingDirection == MoveDirection.None) {
				currentlyPushingObject.CentreOnCurrentTile();
			}
			
		}
	}
	#endregion
	#endregion
}
