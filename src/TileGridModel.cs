/*
 * Builds a lookup of the level's tiles by rounded grid coordinate, links each tile to the tiles
 * one grid step away, and answers neighbour, nearest-tile and path queries from those tables. The
 * constructor fills every table in two passes, and the adjacency lists then go with
 * ManhattanDistance to TileUtils.GetPathAStar. Touches on any tile passed in are raised again as
 * OnModelTileSelected.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's tiles on a grid: a tile's coordinate is its position divided by the tile size,
/// and tiles one step apart on the grid are adjacent.
/// </summary>
public class TileGridModel : ILevelModel
{
	protected Dictionary<TileRoot, List<TileRoot>> adjacencyList = new Dictionary<TileRoot, List<TileRoot>>();
	private Dictionary<TileRoot, Vector2i> coordinates = new Dictionary<TileRoot, Vector2i>();
	/// <summary>
	/// Keyed by Key(x, y). When two tiles round to the same coordinate, only the later one is kept
	/// here, though both keep entries in coordinates.
	/// </summary>
	private Dictionary<long, TileRoot> tilesAtCoordinates = new Dictionary<long, TileRoot>();
	/// <summary>
	/// The bounds are of raw world positions, not grid coordinates. With an empty tile list they
	/// stay at float.MaxValue and float.MinValue.
	/// </summary>
	private float minX = float.MaxValue;
	private float maxX = float.MinValue;
	private float minY = float.MaxValue;
	private float maxY = float.MinValue;

	public event TileRoot.TileTouchedEventDelegate OnModelTileSelected;

	public TileGridModel(List<TileRoot> tiles)
	{
		for (int i = 0; i < tiles.Count; i++)
		{
			TileRoot tile = tiles[i];
			Vector3 position = tile.transform.position;
			// Rounding absorbs small placement errors: a tile 2.4 tile sizes along x and -0.6
			// along y gets coordinate (2, -1).
			Vector2i coordinate = new Vector2i(Mathf.RoundToInt(position.x / TileConstants.TileSize), Mathf.RoundToInt(position.y / TileConstants.TileSize));
			coordinates[tile] = coordinate;
			tilesAtCoordinates[Key(coordinate.x, coordinate.y)] = tile;
			minX = Mathf.Min(minX, position.x);
			maxX = Mathf.Max(maxX, position.x);
			minY = Mathf.Min(minY, position.y);
			maxY = Mathf.Max(maxY, position.y);
			tile.OnTileTouched += HandleTileTouched;
		}
		// Neighbours are found in a second pass because GetAdjacentTile reads tilesAtCoordinates,
		// which is complete only after the first loop.
		for (int i = 0; i < tiles.Count; i++)
		{
			List<TileRoot> neighbours = new List<TileRoot>();
			// The values 0 to 3 are cast to MoveDirection. Any of them that is None makes
			// GetAdjacentTile return null, so it adds nothing.
			for (int dir = 0; dir < 4; dir++)
			{
				TileRoot neighbour = GetAdjacentTile(tiles[i], (MoveDirection)dir);
				if (neighbour != null)
				{
					neighbours.Add(neighbour);
				}
			}
			adjacencyList[tiles[i]] = neighbours;
		}
	}

	public float MinX { get { return minX; } }
	public float MaxX { get { return maxX; } }
	public float MinY { get { return minY; } }
	public float MaxY { get { return maxY; } }

	public Vector2i GetTileCoordinate(TileRoot tile)
	{
		return coordinates[tile];
	}

	public bool HasAdjacentTile(TileRoot referenceTile, MoveDirection dir = MoveDirection.None)
	{
		return GetAdjacentTile(referenceTile, dir) != null;
	}

	/// <summary>
	/// The tile one step away in the direction; null off the grid or for None.
	/// </summary>
	public TileRoot GetAdjacentTile(TileRoot referenceTile, MoveDirection dir = MoveDirection.None)
	{
		Vector2i coordinate;
		if (dir == MoveDirection.None || referenceTile == null || !coordinates.TryGetValue(referenceTile, out coordinate))
		{
			return null;
		}
		Vector3 step = TileUtils.GetDirectionVector(dir);
		TileRoot adjacent;
		tilesAtCoordinates.TryGetValue(Key(coordinate.x + (int)step.x, coordinate.y + (int)step.y), out adjacent);
		return adjacent;
	}

	public TileRoot GetClosestTile(Vector3 position)
	{
		TileRoot closest = null;
		float closestDistance = float.MaxValue;
		foreach (TileRoot tile in coordinates.Keys)
		{
			Vector3 delta = tile.transform.position - position;
			// Squared distance in x and y only, so depth is ignored and no square root is needed
			// to compare. On a tie the tile met first wins, and with no tiles the result is null.
			float distance = delta.x * delta.x + delta.y * delta.y;
			if (distance < closestDistance)
			{
				closestDistance = distance;
				closest = tile;
			}
		}
		return closest;
	}

	public bool Contains(TileRoot tile)
	{
		return tile != null && coordinates.ContainsKey(tile);
	}

	public virtual bool GetPath(TileRoot source, TileRoot destination, out List<TileRoot> path)
	{
		// Adjacent tiles are one grid step apart, so each step costs 1 and the estimate never
		// exceeds the steps left.
		return TileUtils.GetPathAStar(adjacencyList, ManhattanDistance, ManhattanDistance, source, destination, out path);
	}

	protected int ManhattanDistance(TileRoot fromTile, TileRoot toTile)
	{
		Vector2i from = coordinates[fromTile];
		Vector2i to = coordinates[toTile];
		return Mathf.Abs(from.x - to.x) + Mathf.Abs(from.y - to.y);
	}

	private void HandleTileTouched(TileRoot tile)
	{
		if (OnModelTileSelected != null)
		{
			OnModelTileSelected(tile);
		}
	}

	private static long Key(int x, int y)
	{
		// The uint cast stops a negative y from sign-extending into the high half, so x fills the
		// high 32 bits and y the low 32 bits unchanged: (1, -1) gives 0x1FFFFFFFF.
		return ((long)x << 32) ^ (uint)y;
	}
}
