// Stand-in for UnityEngine.Collider, BoxCollider, WheelCollider, JointSpring and Collision (Unity is
// not here; see README): colliders are axis-aligned boxes that PhysicsWorld tests for overlap.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The Rigidbody on this object or the nearest parent.
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public Bounds bounds { get { return WorldBounds(LocalCenter, LocalExtents(LossyScale())); } }

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalExtents(Vector3 scale) { return Vector3.zero; }

        internal Vector3 LossyScale()
        {
            Vector3 s = Vector3.one;
            for (Transform t = transform; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale);
            return s;
        }

        // The box (center, half-size in local axes) turned by the object's rotation, boxed again on world axes.
        Bounds WorldBounds(Vector3 center, Vector3 half)
        {
            Quaternion r = transform.rotation;
            Vector3 c = transform.position + r * Vector3.Scale(center, LossyScale());
            Vector3 ax = r * Vector3.right, ay = r * Vector3.up, az = r * Vector3.forward;
            half = new Vector3(System.Math.Abs(half.x), System.Math.Abs(half.y), System.Math.Abs(half.z));
            Vector3 e = new Vector3(
                System.Math.Abs(ax.x) * half.x + System.Math.Abs(ay.x) * half.y + System.Math.Abs(az.x) * half.z,
                System.Math.Abs(ax.y) * half.x + System.Math.Abs(ay.y) * half.y + System.Math.Abs(az.y) * half.z,
                System.Math.Abs(ax.z) * half.x + System.Math.Abs(ay.z) * half.y + System.Math.Abs(az.z) * half.z);
            return new Bounds(c, e * 2f);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalExtents(Vector3 scale) { return Vector3.Scale(size, scale) * 0.5f; }
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public class WheelCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public JointSpring suspensionSpring { get; set; } = new JointSpring { spring = 35000f, damper = 4500f, targetPosition = 0.5f };
        public float motorTorque { get; set; }
        public float brakeTorque { get; set; }

        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalExtents(Vector3 scale) { float r = WorldRadius(scale); return new Vector3(r, r, r); }

        float WorldRadius(Vector3 s) { return radius * System.Math.Max(System.Math.Abs(s.x), System.Math.Max(System.Math.Abs(s.y), System.Math.Abs(s.z))); }

        // Turns a minute of a wheel rolling without slip at the body's speed along the wheel's forward.
        public float rpm
        {
            get
            {
                Rigidbody rb = attachedRigidbody;
                float r = WorldRadius(LossyScale());
                if (rb == null || r <= 0f) return 0f;
                return Vector3.Dot(rb.velocity, transform.rotation * Vector3.forward) / (2f * Mathf.PI * r) * 60f;
            }
        }

        // Touching any solid collider that is not part of the same body.
        public bool isGrounded
        {
            get
            {
                Bounds b = bounds;
                Rigidbody rb = attachedRigidbody;
                foreach (Collider c in EngineLoop.ActiveComponents<Collider>())
                    if (c != this && c.enabled && !c.isTrigger && (rb == null || c.attachedRigidbody != rb) && c.bounds.Intersects(b)) return true;
                return false;
            }
        }

        // One fixed step of a grounded wheel of a moving body: the motor torque pushes the body along the
        // wheel's forward (force = torque / radius), the brake torque slows that speed down to zero.
        internal void Drive(float dt)
        {
            Rigidbody rb = attachedRigidbody;
            float r = WorldRadius(LossyScale());
            if (!enabled || rb == null || rb.isKinematic || r <= 0f || !isGrounded) return;
            Vector3 f = transform.rotation * Vector3.forward;
            rb.velocity += f * (motorTorque / r / rb.mass * dt);
            float v = Vector3.Dot(rb.velocity, f), dv = brakeTorque / r / rb.mass * dt;
            rb.velocity -= f * (System.Math.Abs(v) <= dv ? v : System.Math.Sign(v) * dv);
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = bounds.center;
            quat = transform.rotation;
        }
    }

    public class Collision
    {
        internal Collision(Collider other) { collider = other; rigidbody = other.attachedRigidbody; }

        public Collider collider { get; private set; }
        public Rigidbody rigidbody { get; private set; }
        // The other body's object when it has a Rigidbody, else the other collider's object.
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
        public Transform transform { get { return gameObject.transform; } }
    }
}
