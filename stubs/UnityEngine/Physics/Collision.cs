// Stands in for the Unity engine's physics: what OnCollisionEnter receives about a contact.
namespace UnityEngine
{
    public class Collision
    {
        /// <summary>The other collider, and its rigidbody if it has one.</summary>
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }

        /// <summary>The other body's velocity less the receiver's, before the bounce.</summary>
        public Vector3 relativeVelocity { get; internal set; }

        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }
}
