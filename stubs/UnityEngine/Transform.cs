// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, local and world position and
// scale. Rotation is kept but takes no part in the maths (nothing here is rendered).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform parentTransform;
        private List<Transform> children = new List<Transform>();
        private Vector3 localPos;
        private Vector3 localScl = Vector3.one;
        private Vector3 localEuler;

        public Vector3 localPosition
        {
            get { return localPos; }
            set { localPos = value; }
        }

        public Vector3 localScale
        {
            get { return localScl; }
            set { localScl = value; }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPos : parentTransform.TransformPoint(localPos); }
            set { localPos = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScl : Vector3.Scale(parentTransform.lossyScale, localScl); }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 worldPosition = position;
            Vector3 worldScale = lossyScale;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScl = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
            Engine.ActivationChanged(gameObject, was);
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 scale = lossyScale;
            Vector3 delta = point - position;
            return new Vector3(Divide(delta.x, scale.x), Divide(delta.y, scale.y), Divide(delta.z, scale.z));
        }

        public void Rotate(Vector3 eulers)
        {
            localEuler += eulers;
        }

        /// <summary>
        /// Both sibling moves do nothing here for an object without a parent, whereas Unity
        /// reorders it among its scene's root objects.
        /// </summary>
        public void SetAsFirstSibling()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(0, this);
            }
        }

        public void SetAsLastSibling()
        {
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Add(this);
            }
        }

        internal virtual void CopyLocalTo(Transform other)
        {
            other.localPos = localPos;
            other.localScl = localScl;
            other.localEuler = localEuler;
        }

        internal void ReplaceWith(Transform other)
        {
            CopyLocalTo(other);
            other.parentTransform = parentTransform;
            other.children = children;
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(this)] = other;
            }
            foreach (Transform child in children)
            {
                child.parentTransform = other;
            }
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }

    public class RectTransform : Transform
    {
        private Rect rectangle = new Rect(0f, 0f, 100f, 100f);

        /// <summary>
        /// Nothing here changes the rectangle, so it stays 100 by 100 at the origin unless
        /// CopyLocalTo copies one in; Unity works rect out from the anchors, size and pivot.
        /// </summary>
        public Rect rect
        {
            get { return rectangle; }
        }

        internal override void CopyLocalTo(Transform other)
        {
            base.CopyLocalTo(other);
            if (other is RectTransform)
            {
                (other as RectTransform).rectangle = rectangle;
            }
        }
    }
}
