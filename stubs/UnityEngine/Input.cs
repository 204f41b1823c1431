// Stand-in for UnityEngine.Input and the device: touches and keys are fed through Tap, Swipe and
// PressKey (the device's part), one frame at a time. A finger lifted where it went down also
// clicks the topmost IPointerClickHandler under it (the EventSystem's part); a drag does not. The
// location service reports a location set with LocationService.SetDeviceLocation.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None, Escape, LeftAlt }

    public struct Touch
    {
        private readonly int finger;
        private readonly Vector2 point;
        private readonly TouchPhase touchPhase;

        public Touch(int fingerId, Vector2 position, TouchPhase phase)
        {
            finger = fingerId;
            point = position;
            touchPhase = phase;
        }

        public int fingerId
        {
            get { return finger; }
        }

        public Vector2 position
        {
            get { return point; }
        }

        public TouchPhase phase
        {
            get { return touchPhase; }
        }
    }

    public static class Input
    {
        private static readonly Queue<Touch[]> scheduled = new Queue<Touch[]>();
        private static readonly Queue<KeyCode> keys = new Queue<KeyCode>();
        private static readonly Dictionary<int, Vector2> pressed = new Dictionary<int, Vector2>();
        private const float DRAG_THRESHOLD = 10f;
        private static Touch[] current = new Touch[0];
        private static KeyCode keyDown = KeyCode.None;
        private static LocationService locationService = new LocationService();

        public static Touch[] touches
        {
            get { return current; }
        }

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static LocationService location
        {
            get { return locationService; }
        }

        public static bool GetKey(KeyCode key)
        {
            return keyDown == key;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keyDown == key;
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        /// <summary>
        /// A finger goes down and up at one screen point over the next two frames.
        /// </summary>
        public static void Tap(Vector2 screenPoint)
        {
            scheduled.Enqueue(new Touch[] { new Touch(0, screenPoint, TouchPhase.Began) });
            scheduled.Enqueue(new Touch[] { new Touch(0, screenPoint, TouchPhase.Ended) });
        }

        /// <summary>
        /// A finger goes down at one screen point and the system cancels it on the next frame, as a
        /// call or an OS gesture does.
        /// </summary>
        public static void Cancel(Vector2 screenPoint)
        {
            scheduled.Enqueue(new Touch[] { new Touch(0, screenPoint, TouchPhase.Began) });
            scheduled.Enqueue(new Touch[] { new Touch(0, screenPoint, TouchPhase.Canceled) });
        }

        /// <summary>
        /// A finger moves from one point to another over the given number of frames, then lifts.
        /// </summary>
        public static void Swipe(Vector2 from, Vector2 to, int frames)
        {
            scheduled.Enqueue(new Touch[] { new Touch(0, from, TouchPhase.Began) });
            for (int i = 1; i < frames; i++)
            {
                scheduled.Enqueue(new Touch[] { new Touch(0, Vector2.Lerp(from, to, (float)i / frames), TouchPhase.Moved) });
            }
            scheduled.Enqueue(new Touch[] { new Touch(0, to, TouchPhase.Ended) });
        }

        /// <summary>
        /// A key is down during the next frame.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            keys.Enqueue(key);
        }

        internal static void BeginFrame()
        {
            current = scheduled.Count > 0 ? scheduled.Dequeue() : new Touch[0];
            keyDown = keys.Count > 0 ? keys.Dequeue() : KeyCode.None;
            foreach (Touch touch in current)
            {
                Vector2 start;
                if (touch.phase == TouchPhase.Began)
                {
                    pressed[touch.fingerId] = touch.position;
                }
                else if (touch.phase == TouchPhase.Ended && pressed.TryGetValue(touch.fingerId, out start) && (touch.position - start).magnitude <= DRAG_THRESHOLD)
                {
                    EventSystem.Click(touch.position);
                }
            }
        }

        internal static void Reset()
        {
            scheduled.Clear();
            keys.Clear();
            pressed.Clear();
            current = new Touch[0];
            keyDown = KeyCode.None;
            locationService = new LocationService();
        }
    }

    public enum LocationServiceStatus { Stopped, Initializing, Running, Failed }

    public struct LocationInfo
    {
        private readonly float lat;
        private readonly float lon;

        public LocationInfo(float latitude, float longitude)
        {
            lat = latitude;
            lon = longitude;
        }

        public float latitude
        {
            get { return lat; }
        }

        public float longitude
        {
            get { return lon; }
        }
    }

    public class LocationService
    {
        private bool started;
        private bool known;
        private LocationInfo info;

        public LocationServiceStatus status
        {
            get
            {
                if (!started)
                {
                    return LocationServiceStatus.Stopped;
                }
                return known ? LocationServiceStatus.Running : LocationServiceStatus.Initializing;
            }
        }

        public LocationInfo lastData
        {
            get { return info; }
        }

        public void Start()
        {
            started = true;
        }

        public void Stop()
        {
            started = false;
        }

        /// <summary>
        /// The device's part: where the device is.
        /// </summary>
        public void SetDeviceLocation(float latitude, float longitude)
        {
            info = new LocationInfo(latitude, longitude);
            known = true;
        }
    }
}
