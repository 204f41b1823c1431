/*
 * Base component for themed prefabs that exposes their animation controller and event listener.
 * Reset fills both from the first matching component on this object or its active children, and
 * subclasses extend Reset.
 */
using UnityEngine;

public class TileSetPrefab : MonoBehaviour
{
    [SerializeField] private MecanimController prefabAnimationController;
    [SerializeField] private EventSystemListener prefabEventListener;

    public MecanimController PrefabAnimationController
    {
        get { return prefabAnimationController; }
    }

    public EventSystemListener PrefabEventListener
    {
        get { return prefabEventListener; }
    }

    protected virtual void Reset()
    {
        prefabAnimationController = GetComponentInChildren<MecanimController>();
        prefabEventListener = GetComponentInChildren<EventSystemListener>();
    }
}
