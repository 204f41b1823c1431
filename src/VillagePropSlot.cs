/*
 * Describes one village prop slot by size and ID; an empty ID falls back to the GameObject's name.
 */
using UnityEngine;

public class VillagePropSlot : MonoBehaviour
{
    [SerializeField]
    private VillageSlotSize size;

    [SerializeField]
    string slotID = string.Empty;
    public string SlotID { get { return string.IsNullOrEmpty(slotID) ? name : slotID; } }

    public VillageSlotSize Size { get { return size; } }
}
