// Stand-in for the 2D physics queries of the Unity engine (UnityEngine): colliders and a ray cast
// with no direction, which finds every collider that contains the point. No simulation.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public Vector2 offset;

        internal abstract bool Contains(Vector2 worldPoint);

        /// <summary>Takes the size of the renderer's box, in the object's own units.</summary>
        internal abstract void FitTo(Vector2 localSize);

        /// <summary>On an object with a renderer the collider takes the renderer's bounds, as Unity does.</summary>
        internal override void OnAdded()
        {
            Renderer renderer = gameObject.GetComponent<Renderer>();
            if (renderer == null)
                return;
            Vector3 scale = transform.lossyScale;
            Bounds b = renderer.bounds;
            offset = ToLocal(transform, b.center);
            FitTo(new Vector2(b.size.x / Math.Abs(scale.x), b.size.y / Math.Abs(scale.y)));
        }

        internal static Vector2 ToLocal(Transform t, Vector2 worldPoint)
        {
            Vector3 local = t.InverseTransformPoint(new Vector3(worldPoint.x, worldPoint.y, t.position.z));
            return new Vector2(local.x, local.y);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void FitTo(Vector2 localSize) => radius = Math.Max(localSize.x, localSize.y) / 2f;

        internal override bool Contains(Vector2 worldPoint) => Vector2.Distance(ToLocal(transform, worldPoint), offset) <= radius;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override void FitTo(Vector2 localSize) => size = localSize;

        internal override bool Contains(Vector2 worldPoint)
        {
            Vector2 p = ToLocal(transform, worldPoint) - offset;
            return Math.Abs(p.x) <= size.x / 2f && Math.Abs(p.y) <= size.y / 2f;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }

        public Transform transform => collider?.transform;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction: a hit for every enabled collider of an active object that contains the point.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction)
        {
            var hits = new List<RaycastHit2D>();
            foreach (GameObject go in PlayerLoop.SceneObjects(false))
                foreach (Collider2D collider in go.components.OfType<Collider2D>())
                    if (collider.enabled && collider.Contains(origin))
                        hits.Add(new RaycastHit2D { collider = collider });
            return hits.ToArray();
        }
    }
}
