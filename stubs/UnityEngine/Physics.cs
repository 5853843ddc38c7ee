// Stand-in for UnityEngine.Physics, Ray and RaycastHit (Unity is not here; see README), and the
// engine's PhysicsWorld that EngineLoop steps: plain moves under gravity, wheel drive, ground contact, overlap
// messages, ray casts on bounds.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }

        public Vector3 GetPoint(float distance) { return origin + direction * distance; }
    }

    public struct RaycastHit
    {
        Collider hit;

        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return hit; } internal set { hit = value; } }
        public Rigidbody rigidbody { get { return hit != null ? hit.attachedRigidbody : null; } }
        // The hit body's transform when the collider belongs to a Rigidbody, as in Unity.
        public Transform transform
        {
            get { Rigidbody rb = rigidbody; return rb != null ? rb.transform : hit != null ? hit.transform : null; }
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        // The nearest enabled collider on the mask's layers whose bounds the ray enters within
        // maxDistance; colliders the ray starts inside are not hit, as in Unity.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in EngineLoop.ActiveComponents<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float t;
                if (Enter(origin, d, c.bounds, out t) && t <= best)
                {
                    best = t;
                    found = true;
                    hitInfo = new RaycastHit { point = origin + d * t, distance = t, collider = c };
                }
            }
            return found;
        }

        static bool Enter(Vector3 o, Vector3 d, Bounds b, out float t)
        {
            Vector3 lo = b.min, hi = b.max;
            float tmin = 0f, tmax = float.PositiveInfinity;
            t = 0f;
            if (b.Contains(o)) return false;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float l = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, h = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
                if (System.Math.Abs(di) < 1e-8f) { if (oi < l || oi > h) return false; continue; }
                float t1 = (l - oi) / di, t2 = (h - oi) / di;
                if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) tmin = t1;
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            t = tmin;
            return true;
        }
    }

    internal static class PhysicsWorld
    {
        // A pair of colliders in either order.
        struct Pair : System.IEquatable<Pair>
        {
            public Collider a, b;
            public bool Equals(Pair o) { return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a)); }
            public override bool Equals(object o) { return o is Pair p && Equals(p); }
            public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a) ^ System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b); }
        }

        // The pairs that overlapped at the last step, with whether they are a trigger pair.
        static Dictionary<Pair, bool> touching = new Dictionary<Pair, bool>();

        internal static void Reset() { touching.Clear(); }

        internal static void Step(float dt)
        {
            foreach (WheelCollider w in EngineLoop.ActiveComponents<WheelCollider>().ToList()) w.Drive(dt);
            List<Rigidbody> rbs = EngineLoop.ActiveComponents<Rigidbody>().ToList();
            foreach (Rigidbody rb in rbs) rb.Step(dt);

            List<Collider> cols = EngineLoop.ActiveComponents<Collider>().Where(c => c.enabled).ToList();
            var bodies = cols.Select(c => c.attachedRigidbody).ToList();
            var boxes = cols.Select(c => c.bounds).ToList();
            foreach (Rigidbody rb in rbs) Land(rb, cols, bodies, boxes, dt);
            var now = new Dictionary<Pair, bool>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = 0; bodies[i] != null && j < cols.Count; j++)
                {
                    Rigidbody ri = bodies[i], rj = bodies[j];
                    if (j == i || (rj != null && (j < i || ri == rj)) || !boxes[i].Intersects(boxes[j])) continue;
                    bool trigger = cols[i].isTrigger || cols[j].isTrigger;
                    // Contacts need a moving body; wheels touch the ground without collision messages, as in Unity.
                    if (!trigger && ((ri == null || ri.isKinematic) && (rj == null || rj.isKinematic)
                        || cols[i] is WheelCollider || cols[j] is WheelCollider)) continue;
                    now[new Pair { a = cols[i], b = cols[j] }] = trigger;
                }

            var events = new List<(Pair, bool, string)>();
            foreach (var kv in now)
                events.Add((kv.Key, kv.Value, touching.ContainsKey(kv.Key) ? "Stay" : "Enter"));
            // A pair ends with Exit only while both colliders are still there; one that is destroyed,
            // deactivated or disabled drops out quietly.
            foreach (var kv in touching)
                if (!now.ContainsKey(kv.Key) && Live(kv.Key.a) && Live(kv.Key.b)) events.Add((kv.Key, kv.Value, "Exit"));
            touching = now;

            foreach (var (p, trigger, phase) in events)
            {
                Notify(p.a, p.b, trigger, phase);
                Notify(p.b, p.a, trigger, phase);
            }
        }

        // Bodies within this depth of each other touch, as Unity's default contact offset.
        const float ContactOffset = 0.01f;

        // Degrees a second that a body held up by the ground turns toward lying flat on it.
        const float SettleSpeed = 160f;

        // Ground contact, the only solving: a moving body's solid collider that overlaps from above a solid
        // collider of an object with no Rigidbody or a kinematic one (shallower in y than in x) is pushed up by
        // that overlap, less the contact offset it keeps touching by, and loses its downward speed. While so held,
        // a body whose X rotation is not frozen turns toward lying flat: upright within 90 degrees, else on its roof.
        static void Land(Rigidbody rb, List<Collider> cols, List<Rigidbody> bodies, List<Bounds> boxes, float dt)
        {
            if (rb.isKinematic) return;
            float push = 0f;
            for (int i = 0; i < cols.Count; i++)
            {
                if (cols[i].isTrigger || bodies[i] != rb) continue;
                Bounds a = boxes[i];
                for (int j = 0; j < cols.Count; j++)
                {
                    if (cols[j].isTrigger || (bodies[j] != null && !bodies[j].isKinematic)) continue;
                    Bounds b = boxes[j];
                    if (!a.Intersects(b) || a.center.y <= b.center.y) continue;
                    float dy = b.max.y - a.min.y, dx = System.Math.Min(a.max.x, b.max.x) - System.Math.Max(a.min.x, b.min.x);
                    if (dy < dx && dy - ContactOffset > push) push = dy - ContactOffset;
                }
            }
            if (push <= 0f) return;
            rb.transform.position += Vector3.up * push;
            if (rb.velocity.y < 0f) rb.velocity = new Vector3(rb.velocity.x, 0f, rb.velocity.z);
            Vector3 up = rb.transform.rotation * Vector3.up, flat = up.y >= 0f ? Vector3.up : -Vector3.up, axis = Vector3.Cross(up, flat);
            if ((rb.constraints & RigidbodyConstraints.FreezeRotationX) == 0 && axis.sqrMagnitude > 1e-10f)
            {
                // It turns about its lowest point, which stays on the support.
                float low = Bottom(rb, cols, bodies);
                rb.transform.rotation = Quaternion.AngleAxis(Mathf.Min(Vector3.Angle(up, flat), SettleSpeed * dt), axis) * rb.transform.rotation;
                rb.transform.position += Vector3.up * (low - Bottom(rb, cols, bodies));
            }
            // The body's colliders moved with it: their boxes are taken again for the overlap messages.
            for (int i = 0; i < cols.Count; i++)
                if (bodies[i] == rb) boxes[i] = cols[i].bounds;
        }

        static float Bottom(Rigidbody rb, List<Collider> cols, List<Rigidbody> bodies)
        {
            float low = float.MaxValue;
            for (int i = 0; i < cols.Count; i++)
                if (bodies[i] == rb && !cols[i].isTrigger) low = System.Math.Min(low, cols[i].bounds.min.y);
            return low;
        }

        static bool Live(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

        static void Notify(Collider self, Collider other, bool trigger, string phase)
        {
            if (!Live(self)) return;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            object arg = trigger ? (object)other : new Collision(other);
            GameObject go = self.gameObject;
            Rigidbody rb = self.attachedRigidbody;
            EngineLoop.Send(go, message, arg);
            if (rb != null && rb.gameObject != go && rb.gameObject.activeInHierarchy) EngineLoop.Send(rb.gameObject, message, arg);
        }
    }
}
