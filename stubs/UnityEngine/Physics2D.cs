// Stand-in for the Unity engine's 2D physics (UnityEngine): in each fixed step dynamic bodies gain
// gravity and their forces and move, distance joints hold their bodies on the rope, and colliders
// report trigger enters and exits. There is no collision response: nothing pushes anything.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2,
    }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float angularVelocity;
        public float gravityScale = 1f;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        internal Vector2 force;

        public void AddForce(Vector2 f)
        {
            force += f;
        }
    }

    public class Joint2D : Behaviour
    {
        Rigidbody2D connected;

        public Rigidbody2D connectedBody
        {
            get { return connected; }
            set
            {
                connected = value;
                OnConnected();
            }
        }

        internal virtual void OnConnected()
        {
        }
    }

    public class AnchoredJoint2D : Joint2D
    {
        public Vector2 anchor;
    }

    /// <summary>
    /// Holds its body at the distance it had when it was connected (or the distance set after),
    /// taking away the velocity along the rope.
    /// </summary>
    public class DistanceJoint2D : AnchoredJoint2D
    {
        public float distance = 1f;
        public bool autoConfigureDistance = true;

        internal override void OnConnected()
        {
            if (autoConfigureDistance && connectedBody != null)
            {
                distance = Vector2.Distance(transform.position, connectedBody.transform.position);
            }
        }
    }

    public class Collider2D : Behaviour
    {
        static int lastId;
        internal readonly int id = ++lastId;

        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D rb = t.gameObject.GetComponent<Rigidbody2D>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        internal Vector2 Center
        {
            get { return transform.TransformPoint(offset); }
        }

        internal float Scale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return Math.Max(Math.Abs(s.x), Math.Abs(s.y));
            }
        }

        internal virtual float WorldRadius
        {
            get { return 0; }
        }

        internal virtual Vector2 HalfExtents
        {
            get { return Vector2.zero; }
        }

        internal bool IsBox
        {
            get { return this is BoxCollider2D; }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override float WorldRadius
        {
            get { return radius * Scale; }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 HalfExtents
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
            }
        }
    }

    /// <summary>
    /// Taken as the circle around the sprite of its object's SpriteRenderer when it is added.
    /// </summary>
    public class PolygonCollider2D : Collider2D
    {
        internal float radius = 0.5f;

        internal override void OnAdded()
        {
            SpriteRenderer sr = GetComponent<SpriteRenderer>();
            if (sr != null && sr.sprite != null)
            {
                radius = Math.Max(sr.sprite.rect.width, sr.sprite.rect.height) / sr.sprite.pixelsPerUnit / 2f;
            }
        }

        internal override float WorldRadius
        {
            get { return radius * Scale; }
        }
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        static HashSet<long> contacts = new HashSet<long>();
        static readonly Dictionary<long, KeyValuePair<Collider2D, Collider2D>> pairs = new Dictionary<long, KeyValuePair<Collider2D, Collider2D>>();

        static List<T> Live<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (Component c in Engine.engineComponents)
            {
                T t = c as T;
                if (t != null && !t.destroyed && t.gameObject.activeInHierarchy)
                {
                    Behaviour b = t as Behaviour;
                    if (b == null || b.enabled)
                    {
                        list.Add(t);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// The enabled colliders of active objects that touch the circle.
        /// </summary>
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            List<Collider2D> found = new List<Collider2D>();
            foreach (Collider2D c in Live<Collider2D>())
            {
                if (Touches(c, point, radius))
                {
                    found.Add(c);
                }
            }
            return found.ToArray();
        }

        static bool Touches(Collider2D c, Vector2 point, float radius)
        {
            Vector2 center = c.Center;
            if (c.IsBox)
            {
                Vector2 h = c.HalfExtents;
                Vector2 closest = new Vector2(Mathf.Clamp(point.x, center.x - h.x, center.x + h.x), Mathf.Clamp(point.y, center.y - h.y, center.y + h.y));
                return (closest - point).sqrMagnitude < radius * radius;
            }
            float r = c.WorldRadius + radius;
            return (center - point).sqrMagnitude < r * r;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (a.IsBox && b.IsBox)
            {
                Vector2 d = a.Center - b.Center;
                Vector2 ha = a.HalfExtents;
                Vector2 hb = b.HalfExtents;
                return Math.Abs(d.x) < ha.x + hb.x && Math.Abs(d.y) < ha.y + hb.y;
            }
            if (a.IsBox)
            {
                return Touches(a, b.Center, b.WorldRadius);
            }
            return Touches(b, a.Center, a.WorldRadius);
        }

        static bool Moves(Collider2D c)
        {
            Rigidbody2D rb = c.attachedRigidbody;
            return rb != null && rb.bodyType != RigidbodyType2D.Static;
        }

        internal static void Step(float dt)
        {
            List<Rigidbody2D> bodies = Live<Rigidbody2D>();
            List<DistanceJoint2D> joints = Live<DistanceJoint2D>().FindAll(j => j.connectedBody != null && j.GetComponent<Rigidbody2D>() != null && j.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Dynamic);
            foreach (Rigidbody2D rb in bodies)
            {
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                {
                    rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                    rb.velocity *= 1f / (1f + rb.drag * dt);
                }
                rb.force = Vector2.zero;
            }

            // The rope takes away the velocity along it before the move ...
            foreach (DistanceJoint2D joint in joints)
            {
                // The joint's anchor is ignored: both ends of the rope are the bodies' transform
                // positions, where Unity measures the rope between the anchor points.
                Rigidbody2D rb = joint.GetComponent<Rigidbody2D>();
                Vector2 n = ((Vector2)rb.transform.position - (Vector2)joint.connectedBody.transform.position).normalized;
                rb.velocity -= n * Vector2.Dot(rb.velocity, n);
            }

            foreach (Rigidbody2D rb in bodies)
            {
                // Only dynamic bodies move in this stub, while Unity also moves a kinematic
                // Rigidbody2D by its velocity.
                if (rb.bodyType == RigidbodyType2D.Dynamic)
                {
                    Vector3 p = rb.transform.position;
                    rb.transform.position = new Vector3(p.x + rb.velocity.x * dt, p.y + rb.velocity.y * dt, p.z);
                    if (rb.angularVelocity != 0)
                    {
                        rb.transform.rotation = Quaternion.Euler(0, 0, rb.angularVelocity * dt) * rb.transform.rotation;
                        rb.angularVelocity *= 1f / (1f + rb.angularDrag * dt);
                    }
                }
            }

            // ... then holds the body at its distance, turning its velocity along the circle.
            foreach (DistanceJoint2D joint in joints)
            {
                Rigidbody2D rb = joint.GetComponent<Rigidbody2D>();
                Vector2 center = joint.connectedBody.transform.position;
                Vector3 p = rb.transform.position;
                Vector2 d = (Vector2)p - center;
                if (d.magnitude > 1e-6f)
                {
                    Vector2 n = d.normalized;
                    Vector2 held = center + n * joint.distance;
                    rb.transform.position = new Vector3(held.x, held.y, p.z);
                    Vector2 tangent = new Vector2(-n.y, n.x);
                    float along = Vector2.Dot(rb.velocity, tangent);
                    rb.velocity = tangent * (along < 0 ? -rb.velocity.magnitude : rb.velocity.magnitude);
                }
            }

            List<Collider2D> colliders = Live<Collider2D>();
            HashSet<Collider2D> moving = new HashSet<Collider2D>(colliders.FindAll(Moves));
            HashSet<long> current = new HashSet<long>();
            foreach (Collider2D a in moving)
            {
                foreach (Collider2D b in colliders)
                {
                    if (a == b || a.gameObject == b.gameObject || (!a.isTrigger && !b.isTrigger))
                    {
                        continue;
                    }
                    if (moving.Contains(b) && b.id < a.id)
                    {
                        continue;
                    }
                    if (Overlap(a, b))
                    {
                        long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                        current.Add(key);
                        pairs[key] = new KeyValuePair<Collider2D, Collider2D>(a, b);
                    }
                }
            }

            HashSet<long> before = contacts;
            contacts = current;
            foreach (long key in current)
            {
                if (!before.Contains(key))
                {
                    Send(key, "OnTriggerEnter2D");
                }
            }
            foreach (long key in before)
            {
                if (!current.Contains(key))
                {
                    KeyValuePair<Collider2D, Collider2D> pair = pairs[key];
                    // Unlike Unity, which sends the exit when a collider is disabled or destroyed
                    // by default, this stub sends no exit once either collider is disabled,
                    // inactive or destroyed.
                    if (pair.Key.isActiveAndEnabled && !pair.Key.destroyed && pair.Value.isActiveAndEnabled && !pair.Value.destroyed)
                    {
                        Send(key, "OnTriggerExit2D");
                    }
                    pairs.Remove(key);
                }
            }
        }

        static void Send(long key, string message)
        {
            KeyValuePair<Collider2D, Collider2D> pair = pairs[key];
            if (!pair.Key.destroyed && !pair.Value.destroyed)
            {
                pair.Key.gameObject.SendMessage(message, pair.Value);
            }
            if (!pair.Key.destroyed && !pair.Value.destroyed)
            {
                pair.Value.gameObject.SendMessage(message, pair.Key);
            }
        }
    }
}
