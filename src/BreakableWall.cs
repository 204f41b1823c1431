/*
 * Lets the player break the wall tile beside them and then walks them onto the freed tile. Setup
 * hooks the click and animation-end events of the current breakableBlockUI and points its glyph
 * along the spawn facing. A click locks the adjacent player and plays their break animation, which
 * triggers the wall's own break animation. When that ends, DestructionOver frees the tile, and
 * MovePlayer walks the player in, gives control back and destroys the wall; playerObject carries
 * the player between these steps.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

/// <summary>
/// Spawnable allong the lines of most of the game's tile-bound objects, the breakable wall should only be spawnable on tiles at the border of existing currentTile.
/// to that end, tile facing will be used to infer the orientation of the 
/// </summary>
public class BreakableWall : GiantsSpawnableObject, ITileSetModifiable {
	
	#region Instance Vars
	/// <summary>
	/// Fired once the player's break animation finishes; the wall animation then raises the event
	/// named by BREAK_ANIMATION_OVER_FLAG, which runs DestructionOver.
	/// </summary>
	private const string BREAK_ANIMATION_TRIGGER = "Cube_Break";
	private const string BREAK_ANIMATION_OVER_FLAG = "BreakAnimOver";
	
	[SerializeField]
	private BreakableBlockTileSetPrefab breakableBlockUI;
	
	private MoveableObject playerObject;
    private MoveDirection breakableDirection = MoveDirection.None;
    #endregion
	#region MonoBehaviour
	/// <summary>
	/// ApplyTileSet must run before this, because the handlers are added to the breakableBlockUI
	/// instance present now and a replacement made later would not carry them.
	/// </summary>
	public override void SetupSpawnableObject (TileRoot rootTile, ILevelModel levelModel, MoveDirection spawnFacing) {
		base.SetupSpawnableObject(rootTile, levelModel, spawnFacing);
        
        breakableBlockUI.PrefabEventListener.OnClick += OnClicked;
        breakableBlockUI.PrefabAnimationController.AddEvent(BREAK_ANIMATION_OVER_FLAG, DestructionOver);
        SetBreakableDirection(this.currentDirection);
	}

    private void SetBreakableDirection(MoveDirection breakableDirection) {
        this.breakableDirection = breakableDirection;
        breakableBlockUI.SetGlyphDirection(breakableDirection);
    }
    #endregion    

	#region Events
    private void OnClicked(PointerEventData eventData) {
        // Only an occupant on the tile the glyph points at counts; with no tile, an empty tile or
        // an occupant without a PlayerController, no input is locked and no animation starts.
        var targetTile = model.GetAdjacentTile(currentTile, breakableDirection);
	    if (targetTile != null && targetTile.IsOccupied) {
            playerObject = targetTile.Occupant as MoveableObject;
            var playerCtrl = playerObject != null ? playerObject.GetComponent<PlayerController>() : null;
            if(playerObject != null && playerCtrl != null) {
                playerCtrl.hasControl = false;
                playerCtrl.shouldAcceptUserInput = false;

                var playerAnimation = playerObject.GetComponent<GiantsPlayerObjectAnimation>();
                playerAnimation.PlayBreakBlockAnimation(() => breakableBlockUI.PrefabAnimationController.Trigger(BREAK_ANIMATION_TRIGGER));
            }
        }
	}
	
	private void DestructionOver() {		
		breakableBlockUI.gameObject.SetActive(false);
        currentTile.UnclaimTile(this);
		List<TileRoot> moveList;
		// The path runs from the player's tile to the wall's tile, which was just unclaimed.
		model.GetPath(playerObject.CurrentTileRoot, currentTile, out moveList);
        
		StartCoroutine( MovePlayer(moveList) );
	}
	
    	
    private IEnumerator MovePlayer( List<TileRoot> moveList ) {
		yield return new WaitForEndOfFrame();	// a mere precaution to ensure this call in the same frame is ignored
		
		playerObject.SetPath(moveList);
		
		while (playerObject.IsMoving) {
			yield return new WaitForEndOfFrame();
		}
		
		var playerObjectController = playerObject.GetComponent<PlayerController>();
		playerObjectController.hasControl = true;
        playerObjectController.shouldAcceptUserInput = true;
		
		Destroy(gameObject);
	}
	
	#endregion
	
	#region Interface Implementations
	#region ITileSetModifiable 
	/// <summary>
	/// Replaces any existing block visual with a random prefab from the tile set's breakable wall
	/// list; DestroyImmediate removes the old one within this call.
	/// </summary>
	public override void ApplyTileSet(TileSet tileSet) {
		if (breakableBlockUI != null) {
            DestroyImmediate(breakableBlockUI.gameObject);
        }
		breakableBlockUI = UnitySceneUtility.InstantiatePrefab(ListUtils.RandomElement(tileSet.breakableWallPrefabs), transform);
	}
	#endregion
	#endregion
}
