/*
 * Runs the onEnter callback list when something enters the tile, and the onLeave list when it
 * leaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventTileObject : MonoBehaviour, ITileListener
{
	public List<EventDelegate> onEnter = new List<EventDelegate>();
	public List<EventDelegate> onLeave = new List<EventDelegate>();

	/// <summary>
	/// The occupant is never inspected, so every kind of occupant fires the same callbacks.
	/// </summary>
	void ITileListener.PerformEnterEventForOccupant(object occupant)
	{
		EventDelegate.Execute(this.onEnter);
	}

	void ITileListener.PerformExitEventForOccupant(object occupant)
	{
		EventDelegate.Execute(this.onLeave);
	}
}
