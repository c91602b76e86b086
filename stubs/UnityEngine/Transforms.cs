// Stand-in for Transform and RectTransform of the Unity engine (UnityEngine): the hierarchy, world
// and local values through every parent, and the UI layout of anchors, pivot and offsets.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        internal Vector3 localPositionValue;
        internal Quaternion localRotationValue = Quaternion.identity;
        internal Vector3 localScaleValue = Vector3.one;

        public virtual Vector3 localPosition
        {
            get => localPositionValue;
            set => localPositionValue = value;
        }

        public Quaternion localRotation
        {
            get => localRotationValue;
            set => localRotationValue = value;
        }

        public Vector3 localScale
        {
            get => localScaleValue;
            set => localScaleValue = value;
        }

        public Transform parent
        {
            get => parentTransform;
            set => SetParent(value, true);
        }

        public Transform root => parentTransform == null ? this : parentTransform.root;

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// In this stub the loop runs over a copy of the children taken when it starts, so a loop
        /// that reparents children still visits each one once. Unity reads the live child list by
        /// index, so there a loop that moves children out skips some of them.
        /// </summary>
        public IEnumerator GetEnumerator() => new List<Transform>(children).GetEnumerator();

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : parentTransform.rotation.inverse * value;
        }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, point);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 inParent = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
            Vector3 p = localRotation.inverse * (inParent - localPosition);
            return new Vector3(Divide(p.x, localScale.x), Divide(p.y, localScale.y), Divide(p.z, localScale.z));
        }

        static float Divide(float a, float b) => b == 0f ? 0f : a / b;

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;

            if (parentTransform != null)
                parentTransform.children.Remove(this);
            else
                PlayerLoop.roots.Remove(gameObject);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            else if (!gameObject.asset)
                PlayerLoop.roots.Add(gameObject);

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
        }

        /// <summary>Replaces this plain transform by a RectTransform with the same place in the hierarchy.</summary>
        internal void BecomeRect()
        {
            var rect = new RectTransform();
            rect.gameObject = gameObject;
            rect.parentTransform = parentTransform;
            rect.children = children;
            rect.localPosition = localPositionValue;
            rect.localRotationValue = localRotationValue;
            rect.localScaleValue = localScaleValue;
            foreach (Transform child in children)
                child.parentTransform = rect;
            if (parentTransform != null)
                parentTransform.children[parentTransform.children.IndexOf(this)] = rect;
            gameObject.components[0] = rect;
        }
    }

    /// <summary>
    /// A UI transform laid out against its parent's rect with Unity's formulas. A root RectTransform
    /// stands for the canvas: its rect is the screen's size.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100, 100);
        internal float localZ;

        Vector2 ParentSize() => parentTransform is RectTransform rectParent ? rectParent.rect.size : Vector2.zero;

        /// <summary>The point in the parent's space that anchoredPosition is measured from.</summary>
        Vector2 ReferencePoint()
        {
            if (!(parentTransform is RectTransform rectParent))
                return Vector2.zero;
            Rect r = rectParent.rect;
            return new Vector2(
                r.x + r.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
                r.y + r.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
        }

        public override Vector3 localPosition
        {
            get
            {
                Vector2 reference = ReferencePoint();
                return new Vector3(reference.x + anchoredPosition.x, reference.y + anchoredPosition.y, localZ);
            }
            set
            {
                Vector2 reference = ReferencePoint();
                anchoredPosition = new Vector2(value.x - reference.x, value.y - reference.y);
                localZ = value.z;
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = parentTransform == null
                    ? new Vector2(Screen.width, Screen.height)
                    : Vector2.Scale(anchorMax - anchorMin, ParentSize()) + sizeDelta;
                return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                Vector2 offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                Vector2 offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }
    }
}
