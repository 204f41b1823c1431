/*
 * Finds tile paths by A* over the adjacency list, using a step distance that is -1 for tiles held
 * by an exploding wall or pushable object and Manhattan distance otherwise; a null endpoint
 * returns false with a null path.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Includes updated calculations to allow walking off tile edges
/// </summary>
public class GiantsTileGridModel : TileGridModel
{
	public GiantsTileGridModel(List<TileRoot> tiles) : base(tiles){}

	public override bool GetPath (TileRoot source, TileRoot destination, out List<TileRoot> path)
	{
		path = null;
		if(source==null||destination==null)
		{
			return false;
		}

		return TileUtils.GetPathAStar(adjacencyList,GiantsManhattanDistance, this.ManhattanDistance,source,destination,out path);
	}

	private int GiantsManhattanDistance(TileRoot fromTile ,TileRoot toTile)
	{
		if(toTile.IsOccupied)
		{
			if(toTile.Occupant is ExplodingWallTileObject || toTile.Occupant is PushableTileObject)
			{
				return -1;
			}
		}
		return ManhattanDistance(fromTile,toTile);
	}
}
