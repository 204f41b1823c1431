/*
 * Swaps the hill visual for a random prefab from the tile set, removing any existing one first so
 * only one remains.
 */
using UnityEngine;

public class HillTileObject : MonoBehaviour, ITileSetModifiable 
{
	[SerializeField]
	private TileSetPrefab hillTilePrefab;

	public void ApplyTileSet(TileSet tileSet)
	{
		if(hillTilePrefab != null){ DestroyImmediate(hillTilePrefab.gameObject); }

		hillTilePrefab = UnitySceneUtility.InstantiatePrefab(ListUtils.RandomElement<TileSetPrefab>(tileSet.hillTilePrefab), this.transform);
	}
}
