/*
 * Shows or hides a tile in response to power: hidden means a transparent sprite, a disabled
 * collider and a claim on its TileRoot, and shown reverses all three. The parent TileRoot and its
 * collider are found in Start, so power changes are expected only after Start has run.
 */
using UnityEngine;

public class UnlockableTileRoot : AbstractPowerable {
	#region Inspector Variables
	[SerializeField]
	private SpriteRenderer tileSprite;
    
    [SerializeField]
    private float animationDuration = 1f;

    [SerializeField]
    private bool isLocked = true;    
	#endregion

    private TileRoot tileRootReference;
    private Collider tileRootCollider;
	
	#region Initialization
    protected void Start() {
        tileRootReference = GetComponentInParent<TileRoot>();
        tileRootCollider = tileRootReference.GetComponent<Collider>();

        // A locked tile starts hidden instantly, with zero tween time, instead of fading out.
        if (isLocked) {
            TweenAlpha.Begin(tileSprite.gameObject, 0f, 0f);
            SetTileRootColliderEnabled(false);
            tileRootReference.ClaimTile(this);
        }
    }
	#endregion
	
	#region Gameplay
	/// <summary>
	/// Only Off hides the tile; any other state shows it. Both paths fade over animationDuration.
	/// </summary>
	public override void SetPoweredState (PowerState powerState, bool immediate = false) {

		if (powerState == PowerState.Off) {
			HideTiles();
		}
		else {		// power is on
			ShowTiles();
		}
	}
	#endregion

	private void HideTiles () {
		TweenAlpha.Begin(tileSprite.gameObject, animationDuration, 0f);
        SetTileRootColliderEnabled(false);
        // The claim by this component is held while the tile is hidden, and ShowTiles releases it.
        tileRootReference.ClaimTile(this);
	}

	private void ShowTiles () {
		TweenAlpha.Begin(tileSprite.gameObject, animationDuration, 1f);
		SetTileRootColliderEnabled(true);
		tileRootReference.UnclaimTile(this);
	}

    private void SetTileRootColliderEnabled(bool isEnabled) {
        // A TileRoot without a collider is allowed; only the sprite and claim change then.
        if (tileRootCollider != null) {
            tileRootCollider.enabled = isEnabled;
        }
    }
}
