/// <summary>
/// Lists the three village slot sizes.
/// </summary>
public enum VillageSlotSize { Small, Medium, Large }
