// Stands in for the Unity engine's physics: the fixed-step simulation (rigidbodies moved in sub-steps
// against every collider, with trigger and collision messages and a bounce) and Physics.Raycast.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        const float Bounce = 0.5f, BounceThreshold = 2f, Friction = 0.02f, ContactOffset = 0.01f;

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        /// <summary>Pairs (moving collider, other collider) in contact at the last step.</summary>
        static HashSet<long> s_touching = new HashSet<long>();

        /// <summary>The nearest hit among the enabled colliders on the mask's layers, triggers included.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (Collider c in Engine.SceneComponents<Collider>().ToArray())
            {
                RaycastHit hit;
                if (c.enabled && (layerMask & 1 << c.gameObject.layer) != 0 && c.Raycast(ray, out hit, distance)
                    && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        /// <summary>One fixed step: each moving body (as a sphere) never moves more than half its radius
        /// between contact tests, so it cannot pass through a thin post or the net.</summary>
        internal static void Simulate(float dt)
        {
            var touching = new HashSet<long>();
            Collider[] colliders = Engine.SceneComponents<Collider>().ToArray();
            foreach (Rigidbody body in Engine.SceneComponents<Rigidbody>().ToArray())
            {
                if (body.isKinematic || body.constraints == RigidbodyConstraints.FreezeAll || body.m_destroyed) { body.ClearForces(); continue; }
                body.Accelerate(dt);
                Collider own = body.GetComponent<Collider>();
                // Only a collider on the body's own object counts, so a body whose colliders sit
                // on child objects moves without colliding. Unity would use those child colliders
                // as one compound shape.
                if (own == null || !own.enabled) { body.transform.position += body.velocity * dt; continue; }
                Collider[] others = colliders.Where(c => c != own && c.attachedRigidbody != body).ToArray();
                // Every moving body collides as a sphere of its collider's bounding radius, so a
                // box rigidbody rests and bounces like a ball, unlike in Unity, which collides it
                // as a box.
                float radius = own.BoundingRadius;
                int steps = Mathf.Clamp(Mathf.CeilToInt(body.velocity.magnitude * dt / Mathf.Max(radius * 0.5f, 1e-3f)), 1, 1000);
                for (int i = 0; i < steps; i++)
                {
                    body.transform.position += body.velocity * (dt / steps);
                    foreach (Collider other in others)
                        if (other.enabled && other && own.enabled) Touch(body, own, other, radius, touching);
                }
            }
            s_touching = touching;
        }

        static void Touch(Rigidbody body, Collider own, Collider other, float radius, HashSet<long> touching)
        {
            bool trigger = own.isTrigger || other.isTrigger;
            Vector3 normal;
            float depth = other.Overlap(own.WorldCenter, radius + ContactOffset, out normal);
            if (depth <= (trigger ? ContactOffset : 0f)) return;
            long key = (long)own.GetInstanceID() << 32 | (uint)other.GetInstanceID();
            // Only the Enter messages are sent; Unity also sends the Stay and Exit ones.
            bool entered = touching.Add(key) && !s_touching.Contains(key);
            if (trigger)
            {
                if (!entered) return;
                Engine.SendToObject(other.gameObject, "OnTriggerEnter", own);
                Engine.SendToObject(own.gameObject, "OnTriggerEnter", other);
                return;
            }
            Vector3 v = body.velocity;
            if (depth > ContactOffset) body.transform.position += normal * (depth - ContactOffset);
            float into = Vector3.Dot(v, normal);
            if (into < -BounceThreshold)
                body.velocity = (v - normal * into) * (1f - Friction) - normal * into * Bounce;
            else if (into < 0f)
                body.velocity = v - normal * into;
            if (!entered) return;
            Rigidbody otherBody = other.attachedRigidbody;
            Vector3 otherVelocity = otherBody != null ? otherBody.velocity : Vector3.zero;
            Engine.SendToObject(own.gameObject, "OnCollisionEnter", new Collision { collider = other, rigidbody = otherBody, relativeVelocity = otherVelocity - v });
            Engine.SendToObject(other.gameObject, "OnCollisionEnter", new Collision { collider = own, rigidbody = body, relativeVelocity = v - otherVelocity });
        }
    }
}
