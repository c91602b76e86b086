// Stand-in for the rendering data of the Unity engine (UnityEngine, UnityEngine.Tilemaps): sprites,
// renderers and the camera. Nothing is drawn; bounds and the camera's projection are real.
using System;

namespace UnityEngine
{
    /// <summary>A named blank placeholder with a size in world units.</summary>
    public class Sprite : Object
    {
        public Vector2 size = Vector2.one;

        public static Sprite Create(string name, float width = 1f, float height = 1f)
        {
            return new Sprite { name = name, size = new Vector2(width, height) };
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;

        /// <summary>The box the renderer covers in its object's own space.</summary>
        internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);

        /// <summary>The local box carried through the object's position, rotation and scale.</summary>
        public Bounds bounds
        {
            get
            {
                Bounds local = LocalBounds;
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                Vector3 max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
                for (int corner = 0; corner < 4; corner++)
                {
                    Vector3 p = transform.TransformPoint(new Vector3(
                        (corner & 1) == 0 ? local.min.x : local.max.x,
                        (corner & 2) == 0 ? local.min.y : local.max.y,
                        local.center.z));
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
                return new Bounds((min + max) / 2f, max - min);
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
        public bool flipY;

        internal override Bounds LocalBounds => new Bounds(Vector3.zero, sprite == null ? Vector3.zero : (Vector3)sprite.size);
    }

    public class LineRenderer : Renderer { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ViewportToWorldPoint(Vector3 viewport)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (viewport.x * 2f - 1f) * HalfWidth, p.y + (viewport.y * 2f - 1f) * orthographicSize, p.z + viewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            return ViewportToWorldPoint(new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 p = transform.position;
            return new Vector3(
                ((world.x - p.x) / HalfWidth + 1f) / 2f * Screen.width,
                ((world.y - p.y) / orthographicSize + 1f) / 2f * Screen.height,
                world.z - p.z);
        }
    }
}

namespace UnityEngine.Tilemaps
{
    /// <summary>A tile layer: its size in its own units, from its origin right and down, as Tiled lays it.</summary>
    public class TilemapRenderer : Renderer
    {
        public Vector2 size;

        internal override Bounds LocalBounds => new Bounds(new Vector3(size.x / 2f, -size.y / 2f, 0), size);
    }
}
