// Stand-in for UnityEngine.GameObject: components, active flags and tags.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isLive;
        internal bool isAsset;
        private Transform ownTransform;
        private bool active = true;

        /// <summary>
        /// Any string is stored here, while Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.go = this;
            components.Add(ownTransform);
            Engine.Register(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !active)
                {
                    return false;
                }
                Transform parent = ownTransform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            Engine.ActivationChanged(this, was);
        }

        internal void SetActiveState(bool value)
        {
            active = value;
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds the components that [RequireComponent] asks for first; a RectTransform takes the
        /// place of the Transform.
        /// </summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type required in require.Types)
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }
            if (type == typeof(RectTransform))
            {
                if (!(ownTransform is RectTransform))
                {
                    RectTransform rect = new RectTransform();
                    rect.go = this;
                    ownTransform.ReplaceWith(rect);
                    components[components.IndexOf(ownTransform)] = rect;
                    ownTransform.destroyed = true;
                    ownTransform = rect;
                }
                return ownTransform;
            }
            Component component = AttachComponent(type);
            Engine.ComponentAdded(component);
            return component;
        }

        internal Component AttachComponent(Type type)
        {
            Component component = (Component)Engine.NewInstance(type);
            component.go = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            // On an inactive object that is not an asset this gives an empty array, unlike Unity,
            // which returns the object's own components whether it is active or not.
            Collect(result, false, true);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> result = new List<T>();
            Collect(result, includeInactive, false);
            return result.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            // Inactive objects on the way up are searched here too, unlike Unity's
            // GetComponentInParent, which by default skips inactive GameObjects.
            for (Transform t = ownTransform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        private void Collect<T>(List<T> result, bool includeInactive, bool selfOnly)
        {
            if (!includeInactive && !activeInHierarchy && !isAsset)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    result.Add((T)(object)c);
                }
            }
            if (selfOnly)
            {
                return;
            }
            for (int i = 0; i < ownTransform.childCount; i++)
            {
                ownTransform.GetChild(i).gameObject.Collect(result, includeInactive, false);
            }
        }

        /// <summary>
        /// Calls the named method on every component that has it, as an animation event does.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            foreach (Component c in components.ToArray())
            {
                MethodInfo method = Engine.FindMethod(c.GetType(), methodName);
                // A message that no component handles is dropped silently here, unlike Unity,
                // which by default logs a no-receiver error.
                if (method == null)
                {
                    continue;
                }
                object[] args = method.GetParameters().Length == 1 ? new object[] { value } : new object[0];
                Engine.Invoke(c, method, args);
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            // A tag that is not defined also gives null here, unlike Unity, which throws.
            return null;
        }

    }
}
