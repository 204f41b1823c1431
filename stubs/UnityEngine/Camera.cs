// Stand-in for UnityEngine.Camera: orthographic maths between screen and world points.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor = Color.black;
        private Rect viewport = new Rect(0f, 0f, 1f, 1f);

        public Rect rect
        {
            get { return viewport; }
            set { viewport = value; }
        }

        public static Camera main
        {
            get
            {
                foreach (Camera camera in allCameras)
                {
                    if (camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> cameras = new List<Camera>();
                foreach (GameObject go in Engine.LiveObjects())
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.isActiveAndEnabled)
                    {
                        cameras.Add(camera);
                    }
                }
                return cameras.ToArray();
            }
        }

        private float UnitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 origin = transform.position;
            return new Vector3(origin.x + (position.x - Screen.width / 2f) * UnitsPerPixel,
                origin.y + (position.y - Screen.height / 2f) * UnitsPerPixel,
                origin.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 origin = transform.position;
            return new Vector3((position.x - origin.x) / UnitsPerPixel + Screen.width / 2f,
                (position.y - origin.y) / UnitsPerPixel + Screen.height / 2f,
                position.z - origin.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        internal virtual bool Contains(Vector3 worldPoint)
        {
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Holds the point when it lies in the box's x-y extent in world space.
        /// </summary>
        internal override bool Contains(Vector3 worldPoint)
        {
            Vector3 middle = transform.TransformPoint(center);
            Vector3 extent = Vector3.Scale(size, transform.lossyScale) / 2f;
            return Mathf.Abs(worldPoint.x - middle.x) <= Mathf.Abs(extent.x) && Mathf.Abs(worldPoint.y - middle.y) <= Mathf.Abs(extent.y);
        }
    }
}
