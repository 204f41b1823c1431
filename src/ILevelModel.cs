/*
 * Declares a tile-based level model with float bounds, tile coordinates, neighbours in a move
 * direction, the tile nearest a position, membership, and a tile-selected event.
 */
using UnityEngine;
using System.Collections.Generic;

public interface ILevelModel
{
	float MinX { get; }
	float MaxX { get; }

	float MinY { get; }
	float MaxY { get; }

	Vector2i GetTileCoordinate(TileRoot tile);

	bool HasAdjacentTile(TileRoot referenceTile, MoveDirection dir = MoveDirection.None);
	TileRoot GetAdjacentTile(TileRoot referenceTile, MoveDirection dir = MoveDirection.None);

	TileRoot GetClosestTile(Vector3 position);

	bool Contains(TileRoot tile);
	event TileRoot.TileTouchedEventDelegate OnModelTileSelected;

	/// <summary>
	/// Returns a success flag and hands back the path through the out list.
	/// </summary>
	bool GetPath(TileRoot source, TileRoot destination, out List<TileRoot> path);
}
