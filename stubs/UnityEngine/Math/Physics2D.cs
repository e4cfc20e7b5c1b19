// Stand-in for Unity's 2D physics: bodies and colliders hold their values and nothing is simulated
// (no contacts). A cast or overlap query is a plain box test: it reports the enabled colliders of active
// objects on the asked layers whose box the box (or point) swept along the cast crosses, nearest first.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }

    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7,
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0f, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return First(Cast(origin, Vector2.zero, direction, distance, layerMask)); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) { return Cast(origin, Vector2.zero, direction, distance, layerMask); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth)
        {
            return Cast(origin, Vector2.zero, direction, distance, layerMask).Where(h => h.collider.transform.position.z >= minDepth && h.collider.transform.position.z <= maxDepth).ToArray();
        }
        /// <summary>
        /// The angle is ignored here, so the box stays axis-aligned, whereas Unity rotates the cast
        /// box by angle degrees.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) { return First(Cast(origin, size, direction, distance, layerMask)); }
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask) { return Cast(origin, size, direction, distance, layerMask); }
        /// <summary>
        /// Here and in OverlapCircleAll the circle becomes the square around it, so a collider near
        /// a corner of that square counts, although Unity's round shape would miss it.
        /// </summary>
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) { return First(Cast(origin, Vector2.one * (2f * radius), direction, distance, layerMask)); }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) { return Cast(point, Vector2.one * (2f * radius), Vector2.zero, 0f, layerMask).Select(h => h.collider).ToArray(); }

        static RaycastHit2D First(RaycastHit2D[] hits) { return hits.Length > 0 ? hits[0] : default(RaycastHit2D); }

        // The box at origin swept along direction for distance; boxes that only touch it do not count.
        static RaycastHit2D[] Cast(Vector2 origin, Vector2 size, Vector2 direction, float distance, int layerMask)
        {
            direction.Normalize();
            Vector2 end = origin + direction * distance, half = size * 0.5f;
            Vector2 min = new Vector2(Math.Min(origin.x, end.x), Math.Min(origin.y, end.y)) - half;
            Vector2 max = new Vector2(Math.Max(origin.x, end.x), Math.Max(origin.y, end.y)) + half;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                if (min.x >= b.max.x || b.min.x >= max.x || min.y >= b.max.y || b.min.y >= max.y) continue;
                // point is the origin clamped into the hit box, so for an oblique cast it need not
                // be the first contact along the path, which is what Unity reports.
                hits.Add(new RaycastHit2D { collider = c, point = new Vector2(Mathf.Clamp(origin.x, b.min.x, b.max.x), Mathf.Clamp(origin.y, b.min.y, b.max.y)) });
            }
            return hits.OrderBy(h => (h.point - origin).sqrMagnitude).ToArray();
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public float mass { get; set; } = 1f;
        public RigidbodyConstraints2D constraints { get; set; }
        public RigidbodyType2D bodyType { get; set; }
        public bool isKinematic
        {
            get { return bodyType == RigidbodyType2D.Kinematic; }
            set { bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        }

        // Impulse changes the velocity at once; a force is left to the (absent) simulation.
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse && mass > 0f) velocity += force / mass;
        }

    }

    public class PhysicsMaterial2D : Object
    {
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public bool usedByEffector { get; set; }
        public Vector2 offset { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        // World box around the transform; the subclasses give the size.
        public Bounds bounds
        {
            get
            {
                Vector3 p = transform.position, s = transform.lossyScale;
                Vector2 sz = LocalSize();
                // Rotation is ignored: the box is the unrotated size scaled by lossyScale, whereas
                // Unity's bounds enclose the rotated shape.
                return new Bounds(p + new Vector3(offset.x * s.x, offset.y * s.y, 0f), new Vector3(Math.Abs(sz.x * s.x), Math.Abs(sz.y * s.y), 0f));
            }
        }

        internal virtual Vector2 LocalSize() { return Vector2.zero; }

        // A disabled collider, or one on an inactive object, answers no query (as the casts).
        public bool OverlapPoint(Vector2 point)
        {
            if (!isActiveAndEnabled) return false;
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        internal override Vector2 LocalSize() { return size + Vector2.one * (2f * edgeRadius); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        /// <summary>
        /// Each axis scales the diameter on its own, so a non-uniform scale gives a rectangle,
        /// whereas Unity scales the radius by the larger of the X and Y scales.
        /// </summary>
        internal override Vector2 LocalSize() { return Vector2.one * (2f * radius); }
    }

    public class EdgeCollider2D : Collider2D
    {
        public float edgeRadius { get; set; }
    }

    public class PlatformEffector2D : Behaviour
    {
    }

    // Handed to OnCollision*2D; the stand-in never sends those, but tests may build one.
    public class Collision2D
    {
        public Collider2D collider { get; set; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }
}
