/*
 * Declares an object that can apply a TileSet to itself.
 */
using UnityEngine;

public interface ITileSetModifiable
{
	void ApplyTileSet(TileSet tileSet);
}
