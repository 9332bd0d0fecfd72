// Stand-in for the Unity engine's physics (not the real engine and no physics engine): sphere and
// box colliders that meet and part, trigger and collision messages, rigidbodies that move, fall
// and land, and raycasts. Boxes are axis-aligned and scale is ignored.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates engine physics with no solver. In each fixed step of 0.02 seconds, bodies that
    /// touch nothing gain gravity and move by their velocity. Every pair of live colliders is then
    /// tested for overlap. The pairs are compared with the previous step's contacts, and enter,
    /// stay and exit messages are sent through Host.Call.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; !(t is null); t = t.parent)
                {
                    var rb = t.gameObject.GetComponent<Rigidbody>();
                    if (!(rb is null)) return rb;
                }
                return null;
            }
        }

        internal Vector3 Center(Vector3 local) { return transform.TransformPoint(local); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        [NonSerialized] internal bool touching;

        /// <summary>A force over one fixed step, on a body of mass 1.</summary>
        public void AddForce(Vector3 force) { velocity += force * Physics.step; }
    }

    public class Collision
    {
        public GameObject gameObject;
        /// <summary>
        /// In this stub this is a unit direction only, while Unity's impulse is the total impulse
        /// applied, with a magnitude.
        /// </summary>
        public Vector3 impulse;
    }

    public static class Physics
    {
        internal const float step = 0.02f;
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly Dictionary<long, Collider[]> contacts = new Dictionary<long, Collider[]>();

        static List<Collider> Live()
        {
            return Host.components.OfType<Collider>().Where(c => c.enabled && !c.destroyed && c.gameObject.activeInHierarchy).ToList();
        }

        /// <summary>One fixed step: bodies move, then pairs that begin, go on or end touching are told.</summary>
        internal static void Simulate()
        {
            foreach (Rigidbody rb in Host.components.OfType<Rigidbody>().ToArray())
            {
                if (rb.destroyed || !rb.gameObject.activeInHierarchy) continue;
                if (rb.useGravity && !rb.touching) rb.velocity += gravity * step;
                rb.transform.position += rb.velocity * step;
            }

            List<Collider> live = Live();
            var bodies = live.Select(c => c.attachedRigidbody).ToList();
            var now = new Dictionary<long, Collider[]>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    if (!(bodies[i] is null) && ReferenceEquals(bodies[i], bodies[j])) continue;
                    if (Overlap(live[i], live[j])) now[Key(live[i], live[j])] = new[] { live[i], live[j] };
                }

            foreach (Rigidbody rb in Host.components.OfType<Rigidbody>()) rb.touching = false;
            foreach (Collider[] pair in now.Values)
                if (!pair[0].isTrigger && !pair[1].isTrigger)
                    foreach (Collider c in pair)
                    {
                        var rb = c.attachedRigidbody;
                        if (!(rb is null)) rb.touching = true;
                    }

            var old = new Dictionary<long, Collider[]>(contacts);
            contacts.Clear();
            foreach (var pair in now) contacts[pair.Key] = pair.Value;

            // Unlike Unity, a pair here gets messages even when neither collider has a rigidbody,
            // and OnCollisionStay and OnCollisionExit are never sent.
            foreach (var pair in now)
            {
                Collider a = pair.Value[0], b = pair.Value[1];
                bool trigger = a.isTrigger || b.isTrigger;
                if (old.ContainsKey(pair.Key))
                {
                    if (trigger) { Send(a, "OnTriggerStay", b); Send(b, "OnTriggerStay", a); }
                }
                else if (trigger) { Send(a, "OnTriggerEnter", b); Send(b, "OnTriggerEnter", a); }
                else
                {
                    // The bodies stop; the impulse points from each collider toward the other.
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // Colliding bodies only stop here, while Unity pushes them apart or bounces
                    // them.
                    if (!(ra is null)) ra.velocity = Vector3.zero;
                    if (!(rb is null)) rb.velocity = Vector3.zero;
                    Vector3 toward = (b.transform.position - a.transform.position).normalized;
                    Send(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject, impulse = toward });
                    Send(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject, impulse = -toward });
                }
            }

            // A collider that was disabled, deactivated or destroyed leaves its pairs with no message.
            var still = new HashSet<Collider>(Live());
            foreach (var pair in old)
            {
                Collider a = pair.Value[0], b = pair.Value[1];
                if (now.ContainsKey(pair.Key) || !still.Contains(a) || !still.Contains(b)) continue;
                if (a.isTrigger || b.isTrigger) { Send(a, "OnTriggerExit", b); Send(b, "OnTriggerExit", a); }
            }
        }

        static long Key(Collider a, Collider b) { return ((long)Math.Min(a.id, b.id) << 32) | (uint)Math.Max(a.id, b.id); }

        static void Send(Collider to, string message, object arg)
        {
            if (to.destroyed || !to.gameObject.activeInHierarchy) return;
            foreach (Component c in to.gameObject.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Host.Call(mb, message, arg);
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa && b is SphereCollider sb)
            {
                float r = sa.radius + sb.radius;
                return (sa.Center(sa.center) - sb.Center(sb.center)).sqrMagnitude <= r * r;
            }
            if (a is BoxCollider ba && b is BoxCollider bb)
            {
                Vector3 d = ba.Center(ba.center) - bb.Center(bb.center), e = (ba.size + bb.size) * 0.5f;
                return Math.Abs(d.x) <= e.x && Math.Abs(d.y) <= e.y && Math.Abs(d.z) <= e.z;
            }
            var s = (a as SphereCollider) ?? (SphereCollider)b;
            var box = (a as BoxCollider) ?? (BoxCollider)b;
            Vector3 p = s.Center(s.center), c = box.Center(box.center), h = box.size * 0.5f;
            var closest = new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
            return (p - closest).sqrMagnitude <= s.radius * s.radius;
        }

        /// <summary>The nearest enabled collider on an active object in a layer of the mask that the
        /// ray meets within the distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider c in Live())
            {
                if (((1 << c.gameObject.layer) & layerMask) == 0) continue;
                float t = Distance(ray, c);
                // A ray that starts inside a collider hits it at distance 0 here, while Unity's
                // raycast does not detect a collider that holds its origin.
                if (t >= 0 && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, collider = c };
                }
            }
            return !(hitInfo.collider is null);
        }

        static float Distance(Ray ray, Collider c)
        {
            if (c is SphereCollider s)
            {
                Vector3 m = ray.origin - s.Center(s.center);
                float b = Vector3.Dot(m, ray.direction), q = m.sqrMagnitude - s.radius * s.radius;
                if (q > 0 && b > 0) return -1;
                float disc = b * b - q;
                if (disc < 0) return -1;
                return Math.Max(0, -b - (float)Math.Sqrt(disc));
            }
            var box = (BoxCollider)c;
            Vector3 center = box.Center(box.center), h = box.size * 0.5f;
            float near = 0, far = float.MaxValue;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { center.x - h.x, center.y - h.y, center.z - h.z }, hi = { center.x + h.x, center.y + h.y, center.z + h.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return -1;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
                if (near > far) return -1;
            }
            return near;
        }
    }
}
