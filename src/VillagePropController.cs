/*
 * Passes its serialized prop slots to DataManager on Start; if no DataManager is registered then,
 * the slots are not passed.
 */
using UnityEngine;

public class VillagePropController : MonoBehaviour
{
    [SerializeField]
    private VillagePropSlot[] slots;

    public VillagePropSlot[] Slots { get { return slots; } }

    private void Start()
    {
        if (ServiceLocator.Has<DataManager>())
        {
            DataManager dataManager = ServiceLocator.Get<DataManager>();
            dataManager.RegisterVillagePropSlots(Slots);
        }
    }
}
