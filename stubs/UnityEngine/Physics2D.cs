// Stand-in for Unity's 2D physics (UnityEngine): axis-aligned box colliders, Rigidbody2D bodies that fall and are
// stopped by solid colliders, collision and trigger enter/exit messages, IgnoreCollision, Raycast with layer masks,
// and the renderers' OnBecameVisible / OnBecameInvisible against the main camera's view. Plain, not Box2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public float gravityScale = 1f;
        public float drag;
        public bool freezeRotation;
        public bool isKinematic;
        [NonSerialized] internal Vector2 force;
        [NonSerialized] internal Vector2? moveTo;
        [NonSerialized] float storedRotation;

        public Vector2 position { get { return transform.position; } set { transform.position = new Vector3(value.x, value.y, transform.position.z); } }

        public float rotation
        {
            get
            {
                float z = transform.eulerAngles.z;
                float stored = ((storedRotation % 360) + 360) % 360;
                if (Math.Abs(stored - z) < 0.01f || Math.Abs(Math.Abs(stored - z) - 360) < 0.01f) return storedRotation;
                return z > 180 ? z - 360 : z;
            }
            set
            {
                storedRotation = value;
                transform.rotation = Quaternion.Euler(0, 0, value);
            }
        }

        public void AddForce(Vector2 f, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += f / mass;
            else force += f;
        }

        /// <summary>
        /// Torque is divided by mass here, whereas Unity divides it by the body's rotational
        /// inertia.
        /// </summary>
        public void AddTorque(float torque) => angularVelocity += torque * Time.fixedDeltaTime / mass;
        public void MovePosition(Vector2 p) => moveTo = p;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public float friction = 0.4f;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D b = t.owner.GetComponent<Rigidbody2D>();
                    if (b != null) return b;
                }
                return null;
            }
        }

        public virtual Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.zero);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.TransformPoint(offset);
                // Rotation is ignored, so the box stays axis-aligned at its scaled size, whereas
                // Unity's bounds enclose the rotated box.
                return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }

    public struct JointAngleLimits2D
    {
        public float min;
        public float max;
    }

    public class HingeJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
        public Vector2 anchor;
        public Vector2 connectedAnchor;
        public bool autoConfigureConnectedAnchor = true;
        /// <summary>
        /// limits and useLimits are not read by Simulate, which only pins the two anchors together;
        /// Unity's hinge keeps the angle within the limits when useLimits is set.
        /// </summary>
        public JointAngleLimits2D limits;
        public bool useLimits;
    }

    public struct ContactPoint2D
    {
        public Vector2 point;
        public Vector2 normal;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public Collider2D otherCollider;
        public Rigidbody2D rigidbody;
        public ContactPoint2D[] contacts;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public Vector2 normal;
        public float distance;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        public const int DefaultRaycastLayers = ~(1 << 2);
        const float Skin = 0.01f;

        static readonly HashSet<Pair> ignored = new HashSet<Pair>();
        static Dictionary<Pair, Vector2> touching = new Dictionary<Pair, Vector2>();

        struct Pair : IEquatable<Pair>
        {
            public Collider2D a, b;
            public Pair(Collider2D x, Collider2D y)
            {
                bool swap = x.GetInstanceID() > y.GetInstanceID();
                a = swap ? y : x;
                b = swap ? x : y;
            }
            public bool Equals(Pair o) => ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b);
            public override int GetHashCode() => a.GetInstanceID() * 7919 + b.GetInstanceID();
        }

        internal static void Reset()
        {
            ignored.Clear();
            touching.Clear();
        }

        internal static void Forget(Collider2D c)
        {
            ignored.RemoveWhere(p => ReferenceEquals(p.a, c) || ReferenceEquals(p.b, c));
            List<Pair> gone = new List<Pair>();
            foreach (Pair p in touching.Keys)
            {
                if (ReferenceEquals(p.a, c) || ReferenceEquals(p.b, c)) gone.Add(p);
            }
            foreach (Pair p in gone) touching.Remove(p);
        }

        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true)
        {
            if (a == null || b == null) return;
            if (ignore) ignored.Add(new Pair(a, b));
            else ignored.Remove(new Pair(a, b));
        }

        static List<Collider2D> Colliders()
        {
            List<Collider2D> list = new List<Collider2D>();
            foreach (GameObject g in Engine.SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                {
                    if (c is Collider2D col && col.enabled && !col.destroyed) list.Add(col);
                }
            }
            return list;
        }

        static bool Overlap(Bounds a, Bounds b, float skin)
        {
            return a.min.x < b.max.x + skin && a.max.x > b.min.x - skin && a.min.y < b.max.y + skin && a.max.y > b.min.y - skin;
        }

        /// <summary>One physics step: forces and gravity, moves with solid colliders stopping dynamic bodies, then messages.</summary>
        internal static void Simulate(float dt)
        {
            List<Collider2D> all = Colliders();
            Dictionary<Collider2D, Rigidbody2D> bodyOf = new Dictionary<Collider2D, Rigidbody2D>();
            List<Rigidbody2D> bodies = new List<Rigidbody2D>();
            foreach (Collider2D c in all)
            {
                Rigidbody2D b = c.attachedRigidbody;
                bodyOf[c] = b;
            }
            foreach (GameObject g in Engine.SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                Rigidbody2D b = g.GetComponent<Rigidbody2D>();
                if (b != null) bodies.Add(b);
            }
            foreach (Rigidbody2D b in bodies)
            {
                if (b.destroyed) continue;
                if (b.moveTo.HasValue)
                {
                    Vector3 p = b.transform.position;
                    b.transform.position = new Vector3(b.moveTo.Value.x, b.moveTo.Value.y, p.z);
                    b.moveTo = null;
                    if (b.isKinematic) continue;
                }
                else if (b.isKinematic)
                {
                    b.transform.position += (Vector3)(b.velocity * dt);
                    continue;
                }
                b.velocity += (gravity * b.gravityScale + b.force / b.mass) * dt;
                b.force = Vector2.zero;
                b.velocity *= 1f / (1f + b.drag * dt);
                if (!b.freezeRotation && Math.Abs(b.angularVelocity) > 0.01f)
                {
                    b.rotation = b.rotation + b.angularVelocity * dt;
                    // Spin decays by a fixed 5% each step whatever dt is, whereas Unity damps it
                    // by the body's angularDrag.
                    b.angularVelocity *= 0.95f;
                }
                List<Collider2D> own = all.FindAll(c => bodyOf[c] == (Object)b && !c.isTrigger);
                // Each axis is moved and resolved on its own, and a blocked body only loses its
                // velocity into the obstacle. There is no friction, bounce or push on other
                // bodies, unlike Unity's solver, so another dynamic body met here acts as an
                // immovable wall.
                Move(b, own, all, bodyOf, new Vector2(b.velocity.x * dt, 0));
                Move(b, own, all, bodyOf, new Vector2(0, b.velocity.y * dt));
            }
            foreach (GameObject g in Engine.SceneObjects())
            {
                HingeJoint2D joint = g.activeInHierarchy ? g.GetComponent<HingeJoint2D>() : null;
                Rigidbody2D body = g.GetComponent<Rigidbody2D>();
                if (joint == null || !joint.enabled || joint.connectedBody == null || body == null) continue;
                // a plain pin: the joint's anchor is held on the connected body's anchor
                Vector3 pin = joint.connectedBody.transform.TransformPoint(joint.connectedAnchor);
                Vector3 d = pin - g.transform.TransformPoint(joint.anchor);
                g.transform.position += new Vector3(d.x, d.y, 0);
                body.velocity = joint.connectedBody.velocity;
            }
            Contacts(all, bodyOf);
        }

        static void Move(Rigidbody2D b, List<Collider2D> own, List<Collider2D> all, Dictionary<Collider2D, Rigidbody2D> bodyOf, Vector2 delta)
        {
            if (delta.x == 0 && delta.y == 0) return;
            b.transform.position += (Vector3)delta;
            if (own.Count == 0) return;
            foreach (Collider2D mine in own)
            {
                foreach (Collider2D other in all)
                {
                    if (other.isTrigger || bodyOf[other] == (Object)b || ignored.Contains(new Pair(mine, other))) continue;
                    Bounds m = mine.bounds, o = other.bounds;
                    if (!Overlap(m, o, -0.0001f)) continue;
                    Vector3 p = b.transform.position;
                    if (delta.x > 0) { p.x -= m.max.x - o.min.x; b.velocity.x = Math.Min(0, b.velocity.x); }
                    else if (delta.x < 0) { p.x += o.max.x - m.min.x; b.velocity.x = Math.Max(0, b.velocity.x); }
                    else if (delta.y > 0) { p.y -= m.max.y - o.min.y; b.velocity.y = Math.Min(0, b.velocity.y); }
                    else { p.y += o.max.y - m.min.y; b.velocity.y = Math.Max(0, b.velocity.y); }
                    b.transform.position = p;
                }
            }
        }

        static void Contacts(List<Collider2D> all, Dictionary<Collider2D, Rigidbody2D> bodyOf)
        {
            Dictionary<Pair, Vector2> now = new Dictionary<Pair, Vector2>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i], c = all[j];
                    Rigidbody2D ba = bodyOf[a], bc = bodyOf[c];
                    if (ba == null && bc == null) continue;
                    if (ba != null && ba == (Object)bc) continue;
                    bool trigger = a.isTrigger || c.isTrigger;
                    if (!trigger && (ba == null || ba.isKinematic) && (bc == null || bc.isKinematic)) continue;
                    Pair p = new Pair(a, c);
                    if (ignored.Contains(p)) continue;
                    Bounds x = a.bounds, y = c.bounds;
                    if (!Overlap(x, y, trigger ? 0 : Skin)) continue;
                    now[p] = Normal(p.a.bounds, p.b.bounds);
                }
            }
            Dictionary<Pair, Vector2> before = touching;
            touching = now;
            // Only enter and exit messages are sent; unlike Unity, there is no OnCollisionStay2D
            // or OnTriggerStay2D while a pair keeps touching.
            foreach (KeyValuePair<Pair, Vector2> e in now)
            {
                if (!before.ContainsKey(e.Key)) Notify(e.Key, e.Value, true);
            }
            foreach (KeyValuePair<Pair, Vector2> e in before)
            {
                if (!now.ContainsKey(e.Key) && !e.Key.a.destroyed && !e.Key.b.destroyed) Notify(e.Key, e.Value, false);
            }
        }

        // the normal at b's side pointing from a toward b, along the axis of least overlap
        static Vector2 Normal(Bounds a, Bounds b)
        {
            float ox = Math.Min(a.max.x, b.max.x) - Math.Max(a.min.x, b.min.x);
            float oy = Math.Min(a.max.y, b.max.y) - Math.Max(a.min.y, b.min.y);
            if (oy <= ox) return new Vector2(0, b.center.y >= a.center.y ? 1 : -1);
            return new Vector2(b.center.x >= a.center.x ? 1 : -1, 0);
        }

        static void Notify(Pair p, Vector2 normalAtoB, bool enter)
        {
            bool trigger = p.a.isTrigger || p.b.isTrigger;
            Send(p.b, p.a, normalAtoB, trigger, enter);
            Send(p.a, p.b, -normalAtoB, trigger, enter);
        }

        static void Send(Collider2D self, Collider2D other, Vector2 normal, bool trigger, bool enter)
        {
            if (self.destroyed || other.destroyed) return;
            List<GameObject> targets = new List<GameObject> { self.gameObject };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            object arg;
            string message;
            if (trigger)
            {
                arg = other;
                message = enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
            }
            else
            {
                Bounds s = self.bounds, o = other.bounds;
                Vector2 point = new Vector2((Math.Max(s.min.x, o.min.x) + Math.Min(s.max.x, o.max.x)) / 2, (Math.Max(s.min.y, o.min.y) + Math.Min(s.max.y, o.max.y)) / 2);
                arg = new Collision2D { collider = other, otherCollider = self, rigidbody = other.attachedRigidbody, contacts = new[] { new ContactPoint2D { point = point, normal = normal } } };
                message = enter ? "OnCollisionEnter2D" : "OnCollisionExit2D";
            }
            foreach (GameObject g in targets) Engine.SendToObject(g, message, arg);
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit2D best = new RaycastHit2D();
            Vector2 d = direction.normalized;
            float nearest = float.PositiveInfinity;
            foreach (Collider2D c in Colliders())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                Bounds b = c.bounds;
                float tmin = 0, tmax = distance;
                if (!Slab(origin.x, d.x, b.min.x, b.max.x, ref tmin, ref tmax) || !Slab(origin.y, d.y, b.min.y, b.max.y, ref tmin, ref tmax)) continue;
                if (tmin < nearest)
                {
                    nearest = tmin;
                    Vector2 point = origin + d * tmin;
                    Vector2 normal = -d;
                    if (Math.Abs(point.y - b.max.y) < 1e-3f) normal = Vector2.up;
                    else if (Math.Abs(point.y - b.min.y) < 1e-3f) normal = Vector2.down;
                    else if (Math.Abs(point.x - b.max.x) < 1e-3f) normal = Vector2.right;
                    else if (Math.Abs(point.x - b.min.x) < 1e-3f) normal = Vector2.left;
                    best = new RaycastHit2D { collider = c, point = point, normal = normal, distance = tmin };
                }
            }
            return best;
        }

        static bool Slab(float o, float d, float min, float max, ref float tmin, ref float tmax)
        {
            if (Math.Abs(d) < 1e-8f) return o >= min && o <= max;
            float t1 = (min - o) / d, t2 = (max - o) / d;
            if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
            tmin = Math.Max(tmin, t1);
            tmax = Math.Min(tmax, t2);
            return tmin <= tmax;
        }

        /// <summary>OnBecameVisible / OnBecameInvisible when a renderer's bounds enter or leave the main camera's view.</summary>
        internal static void CheckVisibility()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            Bounds view = cam.view;
            foreach (GameObject g in Engine.SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is Renderer r) || r.destroyed) continue;
                    bool visible = r.enabled && Overlap(r.bounds, view, 0);
                    if (visible == r.visible) continue;
                    r.visible = visible;
                    Engine.SendToObject(g, visible ? "OnBecameVisible" : "OnBecameInvisible");
                }
            }
        }
    }
}
