using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Both is a third value, not a combination, since this enum has no Flags attribute.
/// </summary>
public enum OccupantSlotType { Bottom, Top, Both }

public interface ITileListener
{
	void PerformEnterEventForOccupant(object occupant);
	void PerformExitEventForOccupant(object occupant);
}

public interface ITileOccupant
{
	OccupantSlotType SlotType { get; }
}

/// <summary>
/// A tile of the level. It holds one occupant at a time: a claim by another claimant is refused
/// until the occupant releases it or is destroyed, and claiming or releasing twice is the same as
/// once. Reaching and leaving the tile are passed on to the ITileListeners among its children.
/// </summary>
public class TileRoot : MonoBehaviour, IPointerClickHandler
{
	public delegate void TileTouchedEventDelegate(TileRoot tile);

	public event TileTouchedEventDelegate OnTileTouched;

	private Object occupant;

	public Object Occupant
	{
		get { return occupant; }
	}

	public bool IsOccupied
	{
		get { return occupant != null; }
	}

	public bool CanClaimTile(Object claimant)
	{
		return occupant == null || occupant == claimant;
	}

	public void ClaimTile(Object claimant)
	{
		if (CanClaimTile(claimant))
		{
			occupant = claimant;
		}
	}

	public void UnclaimTile(Object claimant)
	{
		if (claimant != null && occupant == claimant)
		{
			occupant = null;
		}
	}

	public void OnTileReached(object arrival)
	{
		foreach (ITileListener listener in GetComponentsInChildren<ITileListener>())
		{
			listener.PerformEnterEventForOccupant(arrival);
		}
	}

	public void OnTileExit(object departure)
	{
		foreach (ITileListener listener in GetComponentsInChildren<ITileListener>())
		{
			listener.PerformExitEventForOccupant(departure);
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (OnTileTouched != null)
		{
			OnTileTouched(this);
		}
	}
}
