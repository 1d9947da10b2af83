// Stands in for the Unity engine's physics: the rigidbody, whose forces and velocities Physics.Simulate
// turns into motion at each fixed step.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        const float MaxAngularVelocity = 7f;

        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        [NonSerialized] public Vector3 velocity;
        [NonSerialized] public Vector3 angularVelocity;
        [NonSerialized] Vector3 m_acceleration, m_velocityChange, m_angularAcceleration, m_angularVelocityChange;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            Add(force, mode, mass, ref m_acceleration, ref m_velocityChange);
        }

        /// <summary>The inertia is a solid ball's, as wide as the body's collider.</summary>
        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            Collider c = GetComponent<Collider>();
            float r = c != null ? c.BoundingRadius : 0.5f;
            // Unity instead derives a per-axis inertia tensor from the shapes of the colliders, so
            // the same torque can turn a box at a different rate there.
            Add(torque, mode, Mathf.Max(0.4f * mass * r * r, 1e-6f), ref m_angularAcceleration, ref m_angularVelocityChange);
        }

        static void Add(Vector3 v, ForceMode mode, float inertia, ref Vector3 perSecond, ref Vector3 now)
        {
            if (mode == ForceMode.Force || mode == ForceMode.Impulse) v /= inertia;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration) perSecond += v;
            else now += v;
        }

        internal void ClearForces()
        {
            m_acceleration = m_velocityChange = m_angularAcceleration = m_angularVelocityChange = Vector3.zero;
        }

        /// <summary>Applies gravity, the forces added since the last step and drag, and turns the body.</summary>
        internal void Accelerate(float dt)
        {
            velocity += m_velocityChange + ((useGravity ? Physics.gravity : Vector3.zero) + m_acceleration) * dt;
            angularVelocity += m_angularVelocityChange + m_angularAcceleration * dt;
            ClearForces();
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity = Vector3.ClampMagnitude(angularVelocity * Mathf.Clamp01(1f - angularDrag * dt), MaxAngularVelocity);
            if (angularVelocity.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
}
