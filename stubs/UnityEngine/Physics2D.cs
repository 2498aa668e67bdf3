// Stand-in for Unity's engine (UnityEngine): 2D colliders as axis-aligned boxes, Physics2D.OverlapPoint over them, and
// LayerMask names taken from the project's generated UnityConstants.Layers.
using System.Reflection;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public Vector2 offset { get; set; }
        /// <summary>World-space box (rotation ignored); the base collider is a point at its object.</summary>
        public virtual Bounds bounds => new Bounds(transform.position + (Vector3)offset, Vector3.zero);
        public bool OverlapPoint(Vector2 p)
        {
            var b = bounds;
            return p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                var size3 = new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), 0);
                return new Bounds(transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0), size3);
            }
        }
    }

    public static class Physics2D
    {
        /// <summary>An enabled collider on an active object whose layer is in the mask and whose box holds the point.</summary>
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = -1)
        {
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
                if (c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0 && c.OverlapPoint(point))
                    return c;
            return null;
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };

        /// <summary>Layer index by name ("Ignore Raycast" or "Ignore_Raycast"), -1 if unknown.</summary>
        public static int NameToLayer(string name)
        {
            var f = typeof(UnityConstants.Layers).GetField((name ?? "").Replace(' ', '_'), BindingFlags.Public | BindingFlags.Static);
            return f != null && !f.Name.EndsWith("Mask") ? (int)f.GetRawConstantValue() : -1;
        }

        public static int GetMask(params string[] names)
        {
            int mask = 0;
            foreach (var n in names) { int l = NameToLayer(n); if (l >= 0) mask |= 1 << l; }
            return mask;
        }
    }
}
