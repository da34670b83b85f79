// Stand-in for Unity's colliders and rigidbodies: axis-aligned boxes that EngineHost tests for
// overlap at each fixed step. No forces, no gravity. Not Unity's code.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component { }

    public class Collision
    {
        public GameObject gameObject;
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public abstract Bounds bounds { get; }

        // The nearest Rigidbody up the parents marks the body this collider moves with.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody r) return r;
                return null;
            }
        }

        internal bool Overlaps(Collider other)
        {
            Vector3 a0 = bounds.min, a1 = bounds.max, b0 = other.bounds.min, b1 = other.bounds.max;
            return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y && a0.z <= b1.z && b0.z <= a1.z;
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Vector3 lo = bounds.min, hi = bounds.max;
            return new Vector3(Math.Clamp(position.x, lo.x, hi.x), Math.Clamp(position.y, lo.y, hi.y), Math.Clamp(position.z, lo.z, hi.z));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        // The box turned with its transform, then taken as the box that holds it.
        public override Bounds bounds
        {
            get
            {
                var r = transform.rotation;
                Vector3 x = r * new Vector3(size.x / 2, 0, 0), y = r * new Vector3(0, size.y / 2, 0), z = r * new Vector3(0, 0, size.z / 2);
                var half = new Vector3(Math.Abs(x.x) + Math.Abs(y.x) + Math.Abs(z.x), Math.Abs(x.y) + Math.Abs(y.y) + Math.Abs(z.y), Math.Abs(x.z) + Math.Abs(y.z) + Math.Abs(z.z));
                return new Bounds(transform.TransformPoint(center), half * 2);
            }
        }
    }
}
