/*
 * Converts between the four grid directions and unit vectors in x and y, picks the main direction
 * between two points, and finds paths with A* over an adjacency list such as the one TileGridModel
 * builds. Every function is static and keeps no state between calls, and GetPathAStar takes its
 * step cost and heuristic as delegates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Grid directions and path-finding. North is +y and East is +x.
/// </summary>
public static class TileUtils
{
    public static MoveDirection GetOpposite(this MoveDirection dir)
    {
        switch (dir)
        {
            case MoveDirection.North: return MoveDirection.South;
            case MoveDirection.South: return MoveDirection.North;
            case MoveDirection.East: return MoveDirection.West;
            case MoveDirection.West: return MoveDirection.East;
            // None and any other value give None.
            default: return MoveDirection.None;
        }
    }

    public static Vector3 GetDirectionVector(MoveDirection dir)
    {
        switch (dir)
        {
            case MoveDirection.North: return new Vector3(0f, 1f, 0f);
            case MoveDirection.South: return new Vector3(0f, -1f, 0f);
            case MoveDirection.East: return new Vector3(1f, 0f, 0f);
            case MoveDirection.West: return new Vector3(-1f, 0f, 0f);
            default: return Vector3.zero;
        }
    }

    /// <summary>
    /// The direction of the larger move; None when the points are the same.
    /// </summary>
    public static MoveDirection DirectionFromTo(Vector3 from, Vector3 to)
    {
        Vector3 delta = to - from;
        // Equal magnitudes favour the horizontal: a move of (1, 1) is East, (0, 1) is North and
        // (0, 0) is None.
        if (Mathf.Abs(delta.x) >= Mathf.Abs(delta.y) && delta.x != 0f)
        {
            return delta.x > 0f ? MoveDirection.East : MoveDirection.West;
        }
        if (delta.y != 0f)
        {
            return delta.y > 0f ? MoveDirection.North : MoveDirection.South;
        }
        return MoveDirection.None;
    }

    public static MoveDirection DirectionFromTo(TileRoot from, TileRoot to)
    {
        return DirectionFromTo(from.transform.position, to.transform.position);
    }

    /// <summary>
    /// A* over the adjacency list. A negative step cost makes the step impassable. The path
    /// leaves out the source and ends with the destination; when none exists it is empty and the
    /// result is false.
    /// </summary>
    public static bool GetPathAStar(Dictionary<TileRoot, List<TileRoot>> adjacencyList, Func<TileRoot, TileRoot, int> costFunction, Func<TileRoot, TileRoot, int> heuristic, TileRoot source, TileRoot destination, out List<TileRoot> path)
    {
        path = new List<TileRoot>();
        Dictionary<TileRoot, int> costSoFar = new Dictionary<TileRoot, int>();
        Dictionary<TileRoot, TileRoot> cameFrom = new Dictionary<TileRoot, TileRoot>();
        // Each round scans the open list for the lowest cost plus estimate. On a tie it keeps the
        // tile that comes first in the list.
        List<TileRoot> open = new List<TileRoot>();
        costSoFar[source] = 0;
        open.Add(source);

        while (open.Count > 0)
        {
            TileRoot current = open[0];
            int best = costSoFar[current] + heuristic(current, destination);
            foreach (TileRoot candidate in open)
            {
                int estimate = costSoFar[candidate] + heuristic(candidate, destination);
                if (estimate < best)
                {
                    best = estimate;
                    current = candidate;
                }
            }
            // The destination is tested when it is chosen, not when it is first reached, so a
            // cheaper route found in the meantime still replaces the first one. When source equals
            // destination, the walk back below runs no times, and the result is an empty path with
            // true.
            if (current == destination)
            {
                for (TileRoot step = destination; step != source; step = cameFrom[step])
                {
                    path.Insert(0, step);
                }
                return true;
            }
            open.Remove(current);

            List<TileRoot> neighbours;
            // A tile missing from the adjacency list is a dead end. If the source is missing, the
            // open list empties and the result is false, unless the source is also the
            // destination.
            if (!adjacencyList.TryGetValue(current, out neighbours))
            {
                continue;
            }
            foreach (TileRoot next in neighbours)
            {
                int stepCost = costFunction(current, next);
                if (stepCost < 0)
                {
                    continue;
                }
                int cost = costSoFar[current] + stepCost;
                int known;
                // A cheaper cost reopens a tile even after it was chosen. With unit steps and
                // Manhattan distance, from (0,0) to (2,0) the neighbour (1,0) gets cost 1 and
                // estimate 1 + 1 = 2, and it is taken next.
                if (!costSoFar.TryGetValue(next, out known) || cost < known)
                {
                    costSoFar[next] = cost;
                    cameFrom[next] = current;
                    if (!open.Contains(next))
                    {
                        open.Add(next);
                    }
                }
            }
        }
        return false;
    }
}
