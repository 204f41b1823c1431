// Stand-in for UnityEngine.EventSystems: a tap clicks the topmost active IPointerClickHandler whose
// collider holds the tapped point, as seen through any active camera.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public Vector2 position;
    }

    /// <summary>
    /// Unity's EventSystem is a component that relies on raycasters; here a static method tests
    /// each collider directly, and the lowest transform z wins.
    /// </summary>
    public static class EventSystem
    {
        internal static void Click(Vector2 screenPoint)
        {
            IPointerClickHandler best = null;
            float bestZ = float.MaxValue;
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                Collider collider = go.GetComponent<Collider>();
                IPointerClickHandler handler = go.GetComponent<IPointerClickHandler>();
                if (collider == null || !collider.enabled || handler == null || (handler is Behaviour && !(handler as Behaviour).enabled))
                {
                    continue;
                }
                foreach (Camera camera in Camera.allCameras)
                {
                    Vector3 world = camera.ScreenToWorldPoint(screenPoint);
                    float z = go.transform.position.z;
                    if (collider.Contains(world) && z <= bestZ)
                    {
                        best = handler;
                        bestZ = z;
                    }
                }
            }
            if (best != null)
            {
                best.OnPointerClick(new PointerEventData { position = screenPoint });
            }
        }
    }
}
