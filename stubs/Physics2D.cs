// Stand-in for the Unity engine's 2D physics: axis-aligned boxes, gravity, push-out contacts, collision/trigger messages and casts.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1, gravityScale = 1, angularVelocity;
        public bool isKinematic, freezeRotation;
        internal Vector2 force;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse)
                velocity += f / mass;
            else
                force += f;
        }

        // Linear part only: bodies do not rotate here.
        public void AddForceAtPosition(Vector2 f, Vector2 pos, ForceMode2D mode = ForceMode2D.Force)
        {
            AddForce(f, mode);
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Rigidbody2D attachedRigidbody => GetComponent<Rigidbody2D>() ?? GetComponentInParent<Rigidbody2D>();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one, offset;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position + new Vector3(offset.x * s.x, offset.y * s.y, 0),
                    new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y), 0));
            }
        }
    }

    /// <summary>
    /// Has none of Unity's joint settings, such as a connected body, and holds nothing together.
    /// </summary>
    public class Joint2D : Behaviour
    {
    }

    public struct ContactPoint2D
    {
        public Vector2 normal, point;
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts;
        public Vector2 relativeVelocity;
        public Collider2D collider;
        public Rigidbody2D rigidbody;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point, normal;
        public float distance;
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody2D rigidbody => collider ? collider.attachedRigidbody : null;
        public static implicit operator bool(RaycastHit2D h) => h.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        const float Skin = 0.02f;
        // Pairs in contact last step: (first, second) -> (message kind, argument for first, argument for second).
        static Dictionary<(Collider2D, Collider2D), (string, object, object)> pairs = new Dictionary<(Collider2D, Collider2D), (string, object, object)>();

        /// <summary>
        /// The default mask ~0 takes in every layer, unlike Unity, whose default skips the Ignore
        /// Raycast layer.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = ~0)
        {
            return Cast(origin, Vector2.zero, direction, distance, layerMask);
        }

        /// <summary>
        /// The angle is ignored, so the box always sweeps axis-aligned, unlike Unity, which rotates
        /// the cast box by that angle.
        /// </summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask)
        {
            return Cast(origin, size / 2, direction, distance, layerMask);
        }

        // The circle is cast as the box around it.
        public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            return Cast(origin, new Vector2(radius, radius), direction, distance, layerMask);
        }

        // Sweeps a box of half-size h: a ray against each collider grown by h.
        static RaycastHit2D Cast(Vector2 o, Vector2 h, Vector2 direction, float dist, int mask)
        {
            RaycastHit2D hit = new RaycastHit2D();
            float best = float.PositiveInfinity;
            Vector2 d = direction.normalized;
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (!c.enabled || (mask & 1 << c.gameObject.layer) == 0)
                    continue;
                Bounds b = c.bounds;
                float tin = 0, tout = dist;
                Vector2 n = -d;
                if (Slab(o.x, d.x, b.min.x - h.x, b.max.x + h.x, ref tin, ref tout))
                    n = new Vector2(-Mathf.Sign(d.x), 0);
                if (Slab(o.y, d.y, b.min.y - h.y, b.max.y + h.y, ref tin, ref tout))
                    n = new Vector2(0, -Mathf.Sign(d.y));
                if (tin >= tout || tin >= best)
                    continue;
                best = tin;
                Vector2 p = o + d * tin;
                hit = new RaycastHit2D { collider = c, normal = n, distance = tin,
                    point = new Vector2(Mathf.Clamp(p.x - n.x * h.x, b.min.x, b.max.x), Mathf.Clamp(p.y - n.y * h.y, b.min.y, b.max.y)) };
            }
            return hit;
        }

        // Clips [tin, tout] to one axis slab; true when this axis is where the ray enters.
        static bool Slab(float o, float d, float lo, float hi, ref float tin, ref float tout)
        {
            if (d == 0)
            {
                if (o <= lo || o >= hi)
                    tout = -1;
                return false;
            }
            float t1 = (lo - o) / d, t2 = (hi - o) / d;
            if (t1 > t2)
                (t1, t2) = (t2, t1);
            tout = Mathf.Min(tout, t2);
            if (t1 <= tin)
                return false;
            tin = t1;
            return true;
        }

        static Vector2 Overlap(Bounds a, Bounds b)
        {
            return new Vector2(a.extents.x + b.extents.x - Mathf.Abs(a.center.x - b.center.x), a.extents.y + b.extents.y - Mathf.Abs(a.center.y - b.center.y));
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D r in Object.FindObjectsOfType<Rigidbody2D>())
            {
                // A kinematic body stays where it is here, unlike in Unity, where it still moves
                // by its own velocity and only forces and gravity leave it alone.
                if (!r.isKinematic)
                {
                    r.velocity += (r.force / r.mass + gravity * r.gravityScale) * dt;
                    r.position += r.velocity * dt;
                }
                r.force = Vector2.zero;
            }

            List<Collider2D> cols = new List<Collider2D>();
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>())
            {
                if (c.enabled)
                {
                    cols.Add(c);
                    bodies.Add(c.attachedRigidbody);
                }
            }

            var now = new Dictionary<(Collider2D, Collider2D), (string, object, object)>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = 0; j < cols.Count; j++)
                {
                    Collider2D a = cols[i], b = cols[j];
                    Rigidbody2D ra = bodies[i], rb = bodies[j];
                    if (ra == rb)
                        continue;
                    Bounds A = a.bounds, B = b.bounds;
                    Vector2 o = Overlap(A, B);
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (i < j && o.x > 0 && o.y > 0)
                            now[(a, b)] = ("Trigger", b, a);
                        continue;
                    }
                    // Only a dynamic body is pushed, and only out of colliders on no other body.
                    if (!ra || ra.isKinematic || rb)
                        continue;
                    bool vert = o.y < o.x;
                    float depth = vert ? o.y : o.x;
                    if (depth <= -Skin || (vert ? o.x : o.y) <= 0)
                        continue;
                    Vector2 n = vert ? new Vector2(0, Mathf.Sign(A.center.y - B.center.y)) : new Vector2(Mathf.Sign(A.center.x - B.center.x), 0);
                    Vector2 rel = ra.velocity - (rb ? rb.velocity : Vector2.zero);
                    if (depth > 0)
                        ra.position += n * depth;
                    float into = Vector2.Dot(ra.velocity, n);
                    if (into < 0)
                        ra.velocity -= n * into;
                    Vector2 p = new Vector2((Mathf.Max(A.min.x, B.min.x) + Mathf.Min(A.max.x, B.max.x)) / 2, (Mathf.Max(A.min.y, B.min.y) + Mathf.Min(A.max.y, B.max.y)) / 2);
                    if (vert)
                        p.y = B.center.y + n.y * B.extents.y;
                    else
                        p.x = B.center.x + n.x * B.extents.x;
                    now[(a, b)] = ("Collision",
                        new Collision2D { collider = b, rigidbody = rb, relativeVelocity = rel, contacts = new[] { new ContactPoint2D { normal = n, point = p } } },
                        new Collision2D { collider = a, rigidbody = ra, relativeVelocity = -rel, contacts = new[] { new ContactPoint2D { normal = -n, point = p } } });
                }
            }

            foreach (var kv in now)
                Send(kv.Key, kv.Value, pairs.ContainsKey(kv.Key) ? "Stay" : "Enter");
            foreach (var kv in pairs)
            {
                if (!now.ContainsKey(kv.Key))
                    Send(kv.Key, kv.Value, "Exit");
            }
            pairs = now;
        }

        static void Send((Collider2D, Collider2D) k, (string, object, object) v, string phase)
        {
            string m = "On" + v.Item1 + phase + "2D";
            if (k.Item1 && k.Item1.gameObject.activeInHierarchy)
                k.Item1.gameObject.Send(m, v.Item2);
            if (k.Item2 && k.Item2.gameObject.activeInHierarchy)
                k.Item2.gameObject.Send(m, v.Item3);
        }
    }
}
