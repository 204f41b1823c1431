/*
 * Drives a powerable spike trap on a tile. Power changes go through SetPoweredState, either
 * instantly (forcing the animation state and the tile claim) or animated. When an animated
 * activation reaches the SpikesActivated animation event, AttackWithSpikes hits a spikeable
 * occupant and claims the tile. Powering on while a pushable object sits on the tile breaks the
 * spikes instead. A broken trap ignores power until ResetSpikes clears the flag and reapplies the
 * base state.
 */
using UnityEngine;

public class SpikeTileObject : AbstractPowerable, ITileSetModifiable
{
	private const string ACTIVATE_ANIMATION_TRIGGER = "Activate";
	private const string DEACTIVATE_ANIMATION_TRIGGER = "DeActivate";
	private const string FORCE_ACTIVATE_STATE_TRIGGER = "Active";
	private const string FORCE_INACTIVE_STATE_TRIGGER = "Inactive";
	private const string BREAK_SPIKES_TRIGGER = "Destroy";
	private const string SPIKE_ACTIVATE_ANIMATION_TAG = "SpikesActivated";

	[SerializeField]
	private TileSetPrefab spikeTilePrefab;

	/// <summary>
	/// Serialized starting state; Awake copies it into basePoweredState, and ResetSpikes restores
	/// from that copy.
	/// </summary>
	[SerializeField]
	private PowerState powerState;

	[SerializeField]
	private bool isBroken;

	private TileRoot parentTileRoot;

	/// <summary>
	/// Looked up lazily because Awake already calls SetPoweredState, which needs the TileRoot.
	/// </summary>
	private TileRoot ParentTileRoot
	{
		get {
			if(parentTileRoot == null)
			{
				parentTileRoot = GetComponentInParent<TileRoot>();
			}
			return parentTileRoot;
		}
	}

	private void Awake()
	{
		basePoweredState = powerState;
		SetPoweredState(powerState, true);
	}

	private void Start()
	{
		// Ties the activation animation's event to the attack, so damage and the tile claim happen
		// at the moment the spikes come out, not when power changes.
		spikeTilePrefab.PrefabAnimationController.AddEvent(SPIKE_ACTIVATE_ANIMATION_TAG, AttackWithSpikes);
	}

	private void OnDestroy()
	{
		spikeTilePrefab.PrefabAnimationController.RemoveEvent(SPIKE_ACTIVATE_ANIMATION_TAG, AttackWithSpikes);
	}

	public void BreakSpikes(Object breakingObject)
	{
		// A broken trap gives up its claim so the tile can be entered.
		ParentTileRoot.UnclaimTile(this);
		spikeTilePrefab.PrefabAnimationController.Trigger(BREAK_SPIKES_TRIGGER);
		isBroken = true;
	}

	private void AttackWithSpikes()
	{
		// Only a MoveableObject occupant with an ISpikeable component is hurt; other occupants are
		// left alone, but the tile is still claimed.
		if(ParentTileRoot.IsOccupied && ParentTileRoot.Occupant is MoveableObject)
		{
			ISpikeable spikeable = (ParentTileRoot.Occupant as MoveableObject).GetComponent<ISpikeable>();
			if(spikeable != null)
			{
				spikeable.RecieveSpikeAttack(this);
			}
		}

		ParentTileRoot.ClaimTile(this);
	}

	public void ResetSpikes()
	{
		isBroken = false;
		SetPoweredState(basePoweredState, true);
	}

	#region AbstractPowerable implementation

	public override void SetPoweredState (PowerState state, bool immedate)
	{
		// The new state is stored before the broken check, so power changes made while broken are
		// still recorded.
		bool stateChanged = powerState != state;
		powerState = state;

		if(isBroken) return;

		// The immediate path skips the change check and always forces the animator and the claim,
		// which makes it suitable for setup and resets.
		if(immedate)
		{
			if(powerState == PowerState.On)
			{
				spikeTilePrefab.PrefabAnimationController.Trigger(FORCE_ACTIVATE_STATE_TRIGGER);
				ParentTileRoot.ClaimTile(this);
			} else {
				spikeTilePrefab.PrefabAnimationController.Trigger(FORCE_INACTIVE_STATE_TRIGGER);
				ParentTileRoot.UnclaimTile(this);
			}
		} else {
			// Animated changes to the same state do nothing; for example, On while already On
			// plays no animation.
			if(!stateChanged) return;

			if(powerState == PowerState.On)
			{
				//If a pushable object is there, the spikes break
				if(ParentTileRoot.IsOccupied && ParentTileRoot.Occupant is PushableTileObject)
				{
					BreakSpikes(ParentTileRoot.Occupant);
				} else {
					// The claim for this case is made later by AttackWithSpikes when the animation
					// event fires.
					spikeTilePrefab.PrefabAnimationController.Trigger(ACTIVATE_ANIMATION_TRIGGER);
				}
			}
			else if(powerState == PowerState.Off)
			{
				spikeTilePrefab.PrefabAnimationController.Trigger(DEACTIVATE_ANIMATION_TRIGGER);
				ParentTileRoot.UnclaimTile(this);
			}
		}
	}

	#endregion
	#region ITileSetModifiable implementation

	public void ApplyTileSet (TileSet tileSet)
	{
		// Replaces the visual with a random spike prefab; the animation event registered in Start
		// is bound to the prefab that existed at that time.
		if(spikeTilePrefab != null){ DestroyImmediate(spikeTilePrefab.gameObject); }
		
		spikeTilePrefab = UnitySceneUtility.InstantiatePrefab(ListUtils.RandomElement<TileSetPrefab>(tileSet.spikeTilePrefab), this.transform);
	}

	#endregion
}
