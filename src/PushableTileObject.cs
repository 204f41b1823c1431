using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A block the player pushes or pulls along the axis it was grabbed on, which can fall into holes
/// and break spikes.
/// </summary>
public class PushableTileObject : GiantsSpawnableObject, ITileSetModifiable {
	public event System.Action OnPushableObjectTapped;
	#region Instance Variables
	MoveDirection attachedDirection = MoveDirection.None;
	IPusherObject attachedObject;
	HoleFallingObject holeFallingObject;
	
	[SerializeField]
	private TileSetPrefab pushableObjectUI;
	
	private bool isInHole;
	
	#endregion
	
	#region MonoBehaviour
	
	protected void Awake () {
		holeFallingObject = GetComponent<HoleFallingObject>();
		holeFallingObject.OnFallIntoHole += HandleObjectFallInHole;
	}

	protected override void OnDestroy() {		
		base.OnDestroy();
		// The tile is released on destroy so it does not stay occupied by a block that no longer
		// exists.
		UnclaimCurrentTile();
		pushableObjectUI.PrefabEventListener.OnClick -= OnPointerClick;
		holeFallingObject.OnFallIntoHole -= HandleObjectFallInHole;
	}
	
	public override void SetupSpawnableObject (TileRoot rootTile, ILevelModel levelModel, MoveDirection spawnFacing) {		
		base.SetupSpawnableObject(rootTile, levelModel, spawnFacing);
		pushableObjectUI.PrefabEventListener.OnClick += OnPointerClick;
	}
	#endregion
	
	#region ITileSetModifiable
	public override void ApplyTileSet(TileSet tileSet) {
		if (pushableObjectUI != null) {
            DestroyImmediate(pushableObjectUI.gameObject);
        }
		pushableObjectUI = UnitySceneUtility.InstantiatePrefab(ListUtils.RandomElement(tileSet.pushableBlocks), transform);
	}
	#endregion
	
	#region Accessors
    public void UnclaimCurrentTile () {
        if (CurrentTile != null) {
			UnclaimTile(CurrentTile);
		}
    }
	
	/// <summary>
	/// Clears currentTile, so a later ClaimTile is required before CurrentTile is used again.
	/// </summary>
	public void UnclaimTile (TileRoot tileToUnClaim) {
		tileToUnClaim.UnclaimTile(this);
        tileToUnClaim.OnTileExit(this);
		currentTile = null;
	}
	
	public void ClaimTile (TileRoot tileToClaim) {
		tileToClaim.ClaimTile(this);
		currentTile = tileToClaim;
	}
	
	// Teleport the pusher to ensure they are on the center of their tile
	public void CentreOnCurrentTile () {
		transform.position = CurrentTile.transform.position;
        CurrentTile.OnTileReached(this);
	}
	#endregion
	
	# region Methods
	/// <summary>
	/// Only the grab axis counts, e.g. a block grabbed from the west may move east or west only.
	/// </summary>
	public bool IsValidMoveDirection (MoveDirection possibleMoveDirection) {
		bool directionIsValid = possibleMoveDirection == attachedDirection || possibleMoveDirection == attachedDirection.GetOpposite();
		
		if (directionIsValid) {		
			TileRoot targetMoveTile = model.GetAdjacentTile(CurrentTile, possibleMoveDirection);
			
			// Off-grid tiles and hills always block.
			if (targetMoveTile == null || targetMoveTile.GetComponentInChildren<HillTileObject>() != null) {
				return false;
			}
			
			// If it cannot be claimed, not valid
			if (!targetMoveTile.CanClaimTile(this)) {
				// BUT if the occupant is a hole tile object we can still allow this to happen
				if (targetMoveTile.Occupant is HoleTileObject) {
					HoleTileObject holeTileObject = targetMoveTile.Occupant as HoleTileObject;
					// Announces the fall as a side effect of the check, so calling this is not
					// free of effects.
					holeTileObject.AnnouceMovementIntoHole(holeFallingObject);
					return true;
				}
				// If it is a spike, we'll break that spike and return a success response
				else if (targetMoveTile.Occupant is SpikeTileObject ) {
					SpikeTileObject spikeObject = targetMoveTile.Occupant as SpikeTileObject;
					// Breaks the spikes as a side effect of the check.
					spikeObject.BreakSpikes(this);	
					return true;					
				}
				else {
					// Unless the occupant is the player... if it is the player, because we allow push through dialogue in this case it should be allowed to occur
					MoveableObject occupantMoveable = targetMoveTile.Occupant as MoveableObject;
					// Only a Player-tagged moveable may block the path, for the case where the
					// player backs away ahead of the block.
					return occupantMoveable != null && occupantMoveable.gameObject.CompareTag("Player");
				}
			}
			else {
				return true;
			}
		}
		else {
			return false;
		}
	}
	#endregion
	
	
	#region Input
	/// <summary>
	/// A tap attaches to the first idle pusher found next to the block, or, when attached, tries to
	/// detach.
	/// </summary>
	protected virtual void OnPointerClick (PointerEventData eventData) {
		if (isInHole) {
			return;
		}
		
		if (attachedObject == null) {
			// loop and find the first available moveable which is claiming this currentTile
			for (int i = 0; i < 4; i++) {
				var dir = (MoveDirection)i;
				
				// for each direction, identify the adjacent currentTile and confirm that deemed currentTile actually exists
				TileRoot adjacentTile = model.GetAdjacentTile(currentTile, dir);
				if (adjacentTile == null) {
					continue;
				}
				
				MoveableObject occupant = adjacentTile.Occupant as MoveableObject;
				
				if (occupant != null && !occupant.IsMoving) {
					attachedObject = occupant.GetComponent<IPusherObject>();
					if (attachedObject != null) {
						// Stores the side the pusher stands on, as seen from the block, as the
						// allowed axis.
						attachedDirection = dir.GetOpposite();
						attachedObject.AttachPushableObject(this);
						break;
					}
				}
			}
		}
		else {
			// attempt to detach from our currently pushing object
			if (attachedObject.DetachPushableObject(this)) {
				attachedObject = null;
			}
		}
	}
	#endregion
	
    private void HandleObjectFallInHole() {
        // Only an attached block is detached and disabled when it falls in; an unattached block
        // keeps its tile and stays tappable.
        if (attachedObject != null) {
            attachedObject.DetachPushableObject(this);
			UnclaimCurrentTile();
			pushableObjectUI.PrefabEventListener.Interactable = false;
			isInHole = true;
        }
    }
}
