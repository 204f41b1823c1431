/*
 * Lets a tile glow once when the player steps on it. The first player entry plays the glow
 * animation, grows the grass and raises OnGlowTriggeredEvent. A level reset rewinds the grass and
 * turns the glow off, so the tile can be triggered again.
 */
using UnityEngine;

public class GlowTileObject : MonoBehaviour, ITileSetModifiable, ITileListener
{
	public delegate void GlowTileDelegate(GlowTileObject glowTile);

	private const string GLOW_ON_TRIGGER = "GlowTile_On";
	private const string GLOW_OFF_TRIGGER = "GlowTile_Off";
	private const float GRASS_GROW_TIME = 0.5f;

	[SerializeField]
	private TileSetPrefab glowTilePrefab;

	[SerializeField]
	private TweenShaderValue grassGrowTweener;

	/// <summary>
	/// Latches after the first player entry so later entries do nothing until a level reset clears
	/// it.
	/// </summary>
	private bool hasTriggeredGlow = false;

	public event GlowTileDelegate OnGlowTriggeredEvent;

	void ITileListener.PerformEnterEventForOccupant(object occupant) 
	{
		if (hasTriggeredGlow) return;

		MoveableObject moveableOccupant = occupant as MoveableObject;
		if (moveableOccupant == null) return;

		// Only occupants carrying a PlayerController count; other moveables pass over without
		// effect.
		PlayerController player = moveableOccupant.GetComponent<PlayerController>();
		if (player == null) return;

		hasTriggeredGlow = true;

		glowTilePrefab.PrefabAnimationController.Trigger(GLOW_ON_TRIGGER);
		grassGrowTweener.PlayForward();

		if (OnGlowTriggeredEvent != null)
		{
			OnGlowTriggeredEvent(this);
		}
	}

	void ITileListener.PerformExitEventForOccupant(object occupant)
	{
	}

	private void Awake()
	{
	}

	private void Start () {
		LevelViewController.levelController.OnLevelReset += HandleLevelReset;
	}

	private void OnDestroy()
	{
		if (LevelViewController.levelController != null) {
			LevelViewController.levelController.OnLevelReset -= HandleLevelReset;
		}
	}

	public void ApplyTileSet(TileSet tileSet)
	{
		// DestroyImmediate removes the old visual at once, so repeated calls never leave two
		// prefabs under this tile.
		if(glowTilePrefab != null){ DestroyImmediate(glowTilePrefab.gameObject); }

		glowTilePrefab = UnitySceneUtility.InstantiatePrefab(ListUtils.RandomElement<TileSetPrefab>(tileSet.glowTilePrefabs), this.transform);
	}

	private void HandleLevelReset()
	{
		// The grass tween is rewound on every reset, but the off trigger fires only if the glow
		// was actually turned on.
		grassGrowTweener.ResetToBeginning();
		if (hasTriggeredGlow)
		{
			glowTilePrefab.PrefabAnimationController.Trigger(GLOW_OFF_TRIGGER);
			hasTriggeredGlow = false;
		}
	}
}
