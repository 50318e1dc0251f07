// Stand-in for Unity's 2D physics (UnityEngine): bodies, axis-aligned colliders, contact and trigger messages, queries, and a plain push out of static colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        internal Vector2 force;
        public Vector2 position { get => transform.position; set => transform.position = new Vector3(value.x, value.y, transform.position.z); }
        public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass;
            else force += f;
        }
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        internal bool Overlaps(Bounds o) =>
            Math.Abs(center.x - o.center.x) <= extents.x + o.extents.x && Math.Abs(center.y - o.center.y) <= extents.y + o.extents.y;
    }

    /// <summary>The physics material the editor sets on a collider: how much of its speed a body keeps when it bounces.</summary>
    public class PhysicsMaterial2D { public float bounciness; }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;
        /// <summary>
        /// Every shape collides and is queried as an axis-aligned box of this size that ignores
        /// rotation, unlike Unity, where circles, capsules and polygons keep their shape and turn
        /// with the transform.
        /// </summary>
        internal virtual Vector2 Size => Vector2.one;
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, p = transform.position;
                return new Bounds
                {
                    center = new Vector3(p.x + offset.x * s.x, p.y + offset.y * s.y, p.z),
                    extents = new Vector3(Math.Abs(Size.x * s.x) / 2, Math.Abs(Size.y * s.y) / 2, 0),
                };
            }
        }
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Rigidbody2D>() is Rigidbody2D rb) return rb;
                return null;
            }
        }
        internal bool Live => !destroyed && isEnabled && go.activeInHierarchy;
    }

    public class BoxCollider2D : Collider2D { public Vector2 size = Vector2.one; internal override Vector2 Size => size; }
    public class CircleCollider2D : Collider2D { public float radius = 0.5f; internal override Vector2 Size => new Vector2(radius * 2, radius * 2); }
    public class CapsuleCollider2D : Collider2D { public Vector2 size = new Vector2(0.5f, 1f); internal override Vector2 Size => size; }
    public class PolygonCollider2D : Collider2D
    {
        public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        internal override Vector2 Size => new Vector2(points.Max(p => p.x) - points.Min(p => p.x), points.Max(p => p.y) - points.Min(p => p.y));
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider.transform;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        sealed class PairComparer : IEqualityComparer<(Collider2D, Collider2D)>
        {
            public bool Equals((Collider2D, Collider2D) x, (Collider2D, Collider2D) y) => ReferenceEquals(x.Item1, y.Item1) && ReferenceEquals(x.Item2, y.Item2);
            public int GetHashCode((Collider2D, Collider2D) p) => HashCode.Combine(p.Item1.id, p.Item2.id);
        }
        static Dictionary<(Collider2D, Collider2D), bool> contacts = new Dictionary<(Collider2D, Collider2D), bool>(new PairComparer());

        internal static void Reset() => contacts = new Dictionary<(Collider2D, Collider2D), bool>(new PairComparer());

        static IEnumerable<T> All<T>() where T : Component =>
            World.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed).ToList();

        static IEnumerable<Collider2D> Colliders(int layerMask) => All<Collider2D>().Where(c => c.Live && (layerMask & 1 << c.gameObject.layer) != 0);

        internal static void Step(float dt)
        {
            foreach (var rb in All<Rigidbody2D>())
            {
                rb.velocity += rb.force / rb.mass * dt + gravity * rb.gravityScale * dt;
                rb.force = Vector2.zero;
                rb.position += rb.velocity * dt;
            }
            var cols = All<Collider2D>().Where(c => c.Live).ToList();
            var now = new Dictionary<(Collider2D, Collider2D), bool>(new PairComparer());
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = a.attachedRigidbody, rbB = b.attachedRigidbody;
                    if ((ra == null && rbB == null) || (ra != null && ReferenceEquals(ra, rbB)) || !a.bounds.Overlaps(b.bounds)) continue;
                    now[(a, b)] = a.isTrigger || b.isTrigger;
                }
            foreach (var old in contacts)
                if (!now.TryGetValue(old.Key, out bool trig) || trig != old.Value)
                    Message(old.Key, old.Value, "Exit");
            // Only trigger pairs get a Stay message here; Unity also sends OnCollisionStay2D for
            // solid contacts.
            foreach (var pair in now)
            {
                bool known = contacts.TryGetValue(pair.Key, out bool trig) && trig == pair.Value;
                if (!known) Message(pair.Key, pair.Value, "Enter");
                else if (pair.Value) Message(pair.Key, true, "Stay");
            }
            contacts = now;
            // Only a body against a collider with no body is pushed apart; two bodies pass through
            // each other here, unlike Unity, which separates them.
            foreach (var pair in now)
                if (!pair.Value) { Resolve(pair.Key.Item1, pair.Key.Item2); Resolve(pair.Key.Item2, pair.Key.Item1); }
        }

        /// <summary>Pushes a body's solid collider out of a solid collider that has no body, along the axis of least overlap.</summary>
        static void Resolve(Collider2D self, Collider2D wall)
        {
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb == null || wall.attachedRigidbody != null || !self.Live || !wall.Live) return;
            Bounds a = self.bounds, b = wall.bounds;
            float dx = a.center.x - b.center.x, dy = a.center.y - b.center.y;
            float ox = a.extents.x + b.extents.x - Math.Abs(dx), oy = a.extents.y + b.extents.y - Math.Abs(dy);
            if (ox < 0 || oy < 0) return;
            // Only this collider's bounciness is used and there is no friction, unlike Unity,
            // which uses both colliders' materials and applies friction.
            float bounce = self.sharedMaterial?.bounciness ?? 0f;
            Vector2 v = rb.velocity;
            if (ox < oy)
            {
                float side = dx < 0 ? -1 : 1;
                rb.position += new Vector2(side * ox, 0);
                if (v.x * side < 0) v.x = -v.x * bounce;
            }
            else
            {
                float side = dy < 0 ? -1 : 1;
                rb.position += new Vector2(0, side * oy);
                if (v.y * side < 0) v.y = -v.y * bounce;
            }
            rb.velocity = v;
        }

        static void Message((Collider2D a, Collider2D b) pair, bool trigger, string phase)
        {
            Deliver(pair.a, pair.b, trigger, phase);
            Deliver(pair.b, pair.a, trigger, phase);
        }

        static void Deliver(Collider2D self, Collider2D other, bool trigger, string phase)
        {
            if (self.destroyed || self.go.destroyed) return;
            object arg = trigger ? other : new Collision2D { collider = other };
            string name = (trigger ? "OnTrigger" : "OnCollision") + phase + "2D";
            foreach (var mb in self.go.components.OfType<MonoBehaviour>().ToList())
                if (!mb.destroyed) World.Send(mb, name, arg);
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
        {
            foreach (var c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                float dx = Math.Max(Math.Abs(point.x - b.center.x) - b.extents.x, 0), dy = Math.Max(Math.Abs(point.y - b.center.y) - b.extents.y, 0);
                if (dx * dx + dy * dy <= radius * radius) return c;
            }
            return null;
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            Vector2 d = direction.normalized;
            RaycastHit2D best = default;
            foreach (var c in Colliders(layerMask))
            {
                Bounds b = c.bounds;
                double tMin = 0, tMax = distance;
                if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref tMin, ref tMax) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref tMin, ref tMax)) continue;
                if (best.collider == null || tMin < best.distance)
                    best = new RaycastHit2D { collider = c, distance = (float)tMin };
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, ref double tMin, ref double tMax)
        {
            if (Math.Abs(d) < 1e-9) return o >= min && o <= max;
            double t1 = (min - o) / d, t2 = (max - o) / d;
            tMin = Math.Max(tMin, Math.Min(t1, t2));
            tMax = Math.Min(tMax, Math.Max(t1, t2));
            return tMin <= tMax;
        }

        /// <summary>
        /// angle is ignored, the sweep is one box spanning start to end, and distance is measured
        /// from origin to the collider's center, unlike Unity, where it is how far the box
        /// travelled before the hit.
        /// </summary>
        public static RaycastHit2D[] BoxCastAll(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            Vector2 end = origin + direction.normalized * distance;
            var swept = new Bounds
            {
                center = (origin + end) / 2,
                extents = new Vector3(Math.Abs(size.x) / 2 + Math.Abs(end.x - origin.x) / 2, Math.Abs(size.y) / 2 + Math.Abs(end.y - origin.y) / 2, 0),
            };
            return Colliders(layerMask).Where(c => c.bounds.Overlaps(swept))
                .Select(c => new RaycastHit2D { collider = c, distance = Vector2.Distance(origin, c.bounds.center) })
                .OrderBy(h => h.distance).ToArray();
        }
    }
}
