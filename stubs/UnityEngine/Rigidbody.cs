// Stand-in for UnityEngine.Rigidbody, RigidbodyConstraints and ForceMode (Unity is not here; see
// README): a body moves by its velocity each fixed step; forces and gravity change the velocity.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126,
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        // Radians per second, as in Unity.
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public Vector3 centerOfMass { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        // One fixed step: gain gravity's speed, move by the velocity and turn by the angular velocity, minus frozen axes.
        internal void Step(float dt)
        {
            if (isKinematic) return;
            if (useGravity) velocity += Physics.gravity * dt;
            Vector3 v = velocity;
            if (Has(RigidbodyConstraints.FreezePositionX)) v.x = 0;
            if (Has(RigidbodyConstraints.FreezePositionY)) v.y = 0;
            if (Has(RigidbodyConstraints.FreezePositionZ)) v.z = 0;
            Vector3 w = angularVelocity;
            if (Has(RigidbodyConstraints.FreezeRotationX)) w.x = 0;
            if (Has(RigidbodyConstraints.FreezeRotationY)) w.y = 0;
            if (Has(RigidbodyConstraints.FreezeRotationZ)) w.z = 0;
            if (v != Vector3.zero) transform.position += v * dt;
            if (w != Vector3.zero) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
        }

        bool Has(RigidbodyConstraints c) { return (constraints & c) == c; }
    }
}
