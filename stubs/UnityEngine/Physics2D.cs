// Stand-in for Unity's 2D physics (UnityEngine): Collider2D, BoxCollider2D, Bounds, RaycastHit2D and the one query the game
// makes, Physics2D.Raycast at a point. 2D bounds lie in the xy plane (z 0), as Unity's 2D colliders give them.
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 _center, _extents;

        public Bounds(Vector3 center, Vector3 size) { _center = center; _extents = size * 0.5f; }

        public Vector3 min { get { return _center - _extents; } }
        public Vector3 max { get { return _center + _extents; } }

        public bool Intersects(Bounds b)
        {
            Vector3 a0 = min, a1 = max, b0 = b.min, b1 = b.max;
            return a0.x <= b1.x && a1.x >= b0.x && a0.y <= b1.y && a1.y >= b0.y && a0.z <= b1.z && a1.z >= b0.z;
        }
        internal bool Contains2D(Vector2 p)
        {
            Vector3 a0 = min, a1 = max;
            return p.x >= a0.x && p.x <= a1.x && p.y >= a0.y && p.y <= a1.y;
        }
    }

    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds { get { return new Bounds(new Vector3(transform.position.x, transform.position.y, 0), Vector3.zero); } }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        // The box at the object's world place and scale.
        public override Bounds bounds
        {
            get
            {
                Vector3 c = transform.TransformPoint(Vector3.zero);
                Vector3 s = transform.lossyScale;
                return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(System.Math.Abs(size.x * s.x), System.Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public static class Physics2D
    {
        // With no direction (as the game asks): the enabled box on an active object holding the point, nearest the camera (lowest z).
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            BoxCollider2D hit = Engine.FindActive(typeof(BoxCollider2D)).Cast<BoxCollider2D>()
                .Where(c => c.enabled && c.bounds.Contains2D(origin))
                .OrderBy(c => c.transform.position.z).FirstOrDefault();
            return new RaycastHit2D { collider = hit };
        }
    }
}
