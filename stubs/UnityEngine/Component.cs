// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour (with coroutines).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go.transform; }
        }

        public override string name
        {
            get { return go.name; }
            set { go.name = value; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        public bool CompareTag(string value)
        {
            return go.CompareTag(value);
        }

        public T GetComponent<T>()
        {
            return go.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return go.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return go.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return go.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return go.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value)
        {
            go.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awoken;
        internal bool started;
        internal bool onEnabled;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    Engine.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && go != null && go.activeInHierarchy; }
        }

        internal void SetEnabledState(bool value)
        {
            isEnabled = value;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine up to its first yield at once; an inactive object cannot start one.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.StopCoroutine(this, routine, null);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutine(this, null, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutine(this, null, null);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Engine.NewInstance(typeof(T));
        }

    }
}
