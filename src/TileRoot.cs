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
