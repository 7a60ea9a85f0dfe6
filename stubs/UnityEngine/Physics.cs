// Stand-in for the Unity engine's plain 2D physics: box colliders, trigger overlaps (sent by
// EngineHost each frame), bodies moved by their velocity, circle queries and layers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(offset, s),
                    new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>One physics step of the force on a body of mass 1: the velocity changes by force * 0.02 s.</summary>
        public void AddForce(Vector2 force) => velocity += force * 0.02f;
    }

    public static class Physics2D
    {
        /// <summary>The active colliders on the masked layers that reach within radius of point.</summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) =>
            EngineHost.ActiveColliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Reaches(c.bounds, point, radius)).ToArray();

        static bool Reaches(Bounds b, Vector2 p, float radius)
        {
            float dx = Mathf.Max(Mathf.Max(b.min.x - p.x, 0), p.x - b.max.x);
            float dy = Mathf.Max(Mathf.Max(b.min.y - p.y, 0), p.y - b.max.y);
            return dx * dx + dy * dy <= radius * radius;
        }
    }

    public static class LayerMask
    {
        static readonly List<string> layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        /// <summary>The built-in layers, and a user layer from 8 up for each other name, as set in the project.</summary>
        public static int NameToLayer(string name)
        {
            if (!layers.Contains(name)) layers.Add(name);
            return layers.IndexOf(name);
        }
    }
}
