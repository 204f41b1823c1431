/*
 * Lets a hole tile take in one object that can fall. The hole claims its TileRoot so nothing can
 * walk onto it. When a HoleFallingObject announces its move, the claim is released so it can
 * enter. On entry the object falls in and the hole is marked full. A level reset evicts the
 * current occupant, reclaims the tile and empties the hole.
 */
using UnityEngine;

public class HoleTileObject : MonoBehaviour, ITileSetModifiable, ITileListener

{
	[SerializeField]
	private TileSetPrefab holeTilePrefab;

	[SerializeField]
	private Transform holeBottom;

	private bool isFull;
	private TileRoot tileRootObject;

	public Transform HoleBottom{get{return holeBottom;}}
	public bool IsFull{get{return isFull;}}

	private void Awake()
	{
		// Cached in Awake because Start and the event handlers all need the parent TileRoot.
		tileRootObject = GetComponentInParent<TileRoot>();
	}

	private void Start()
	{
		tileRootObject.ClaimTile(this);
		LevelViewController.levelController.OnLevelReset += HandleLevelReset;
	}

	private void OnDestroy()
	{
		LevelViewController.levelController.OnLevelReset -= HandleLevelReset;
	}

	public void AnnouceMovementIntoHole(Object objectMovingIntoHole)
	{
		bool isHoleFallingObject = objectMovingIntoHole is HoleFallingObject;
		if(isHoleFallingObject) 
		{
			// Only a HoleFallingObject frees the tile; any other object leaves the claim in place,
			// so it cannot move in.
			tileRootObject.UnclaimTile(this);
		} else {
			Debug.Log("Object moving into hole is not a hole moving object");
		}
	}

	private void HandleLevelReset()
	{
		// Whatever occupies the tile after play, such as the fallen object, is released before the
		// hole reclaims it.
		tileRootObject.UnclaimTile(tileRootObject.Occupant);
		tileRootObject.ClaimTile(this);
		isFull = false;
	}

	#region ITileSetModifiable implementation

	public void ApplyTileSet (TileSet tileSet)
	{
		if(holeTilePrefab != null){ DestroyImmediate(holeTilePrefab.gameObject); }
		
		holeTilePrefab = UnitySceneUtility.InstantiatePrefab(ListUtils.RandomElement<TileSetPrefab>(tileSet.holeTilePrefab), 
			this.transform);
	}

	#endregion
	#region ITileListener implementation

	public void PerformEnterEventForOccupant(object occupant)
	{
		// The occupant is searched with its children, so the falling component may sit below the
		// occupant's root object.
		HoleFallingObject holeFallingObject = (occupant as Component).GetComponentInChildren<HoleFallingObject>();

		// Once full, later occupants do not fall; they presumably cross the filled hole.
		if(!IsFull && holeFallingObject != null)
		{
			holeFallingObject.FallIntoHole(this);
			isFull = true;
		}


	}

	public void PerformExitEventForOccupant(object occupant)
	{
	}

	#endregion
}
