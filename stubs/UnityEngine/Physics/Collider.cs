// Stands in for the Unity engine's physics: the box and sphere colliders, their place in the world,
// bounds and ray tests. Physics.cs moves the rigidbodies against them.
namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>The rigidbody on this object or on the nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody body = t.GetComponent<Rigidbody>();
                    if (body != null) return body;
                }
                return null;
            }
        }

        public abstract Bounds bounds { get; }

        /// <summary>Tests the ray against this collider only; a ray that starts inside misses.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            float distance;
            Vector3 normal;
            hitInfo = new RaycastHit();
            if (!Cast(ray, out distance, out normal) || distance > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = this };
            return true;
        }

        internal abstract Vector3 WorldCenter { get; }
        internal abstract float BoundingRadius { get; }
        internal abstract bool Cast(Ray ray, out float distance, out Vector3 normal);

        /// <summary>How deep a sphere at p reaches into this collider (negative: apart), and the way out.</summary>
        internal abstract float Overlap(Vector3 p, float radius, out Vector3 normal);
    }

    /// <summary>An oriented box, scaled by its transform; a size of 0 on an axis makes a flat quad.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        Vector3 Half
        {
            get { Vector3 s = Vector3.Scale(size, transform.lossyScale) * 0.5f; return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
        }

        internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal override float BoundingRadius { get { return Half.magnitude; } }

        public override Bounds bounds
        {
            get
            {
                Vector3 h = Half, extents = Vector3.zero;
                for (int i = 0; i < 3; i++)
                {
                    Vector3 axis = Vector3.zero;
                    axis[i] = h[i];
                    axis = transform.rotation * axis;
                    extents += new Vector3(Mathf.Abs(axis.x), Mathf.Abs(axis.y), Mathf.Abs(axis.z));
                }
                return new Bounds(WorldCenter, extents * 2f);
            }
        }

        internal override bool Cast(Ray ray, out float distance, out Vector3 normal)
        {
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 o = inverse * (ray.origin - WorldCenter), d = inverse * ray.direction, h = Half;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            distance = 0f;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-7f)
                {
                    if (Mathf.Abs(o[i]) > h[i]) return false;
                    continue;
                }
                float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > near) { near = t1; axis = i; }
                far = Mathf.Min(far, t2);
            }
            if (axis < 0 || near > far || near < 0f) return false;
            distance = near;
            normal[axis] = -Mathf.Sign(d[axis]);
            normal = transform.rotation * normal;
            return true;
        }

        internal override float Overlap(Vector3 p, float radius, out Vector3 normal)
        {
            Quaternion rotation = transform.rotation;
            Vector3 h = Half, q = Quaternion.Inverse(rotation) * (p - WorldCenter);
            Vector3 outside = q - new Vector3(Mathf.Clamp(q.x, -h.x, h.x), Mathf.Clamp(q.y, -h.y, h.y), Mathf.Clamp(q.z, -h.z, h.z));
            float gap = outside.magnitude;
            if (gap > 1e-6f)
            {
                normal = rotation * (outside / gap);
                return radius - gap;
            }
            int axis = 0;
            for (int i = 1; i < 3; i++) if (h[i] - Mathf.Abs(q[i]) < h[axis] - Mathf.Abs(q[axis])) axis = i;
            Vector3 n = Vector3.zero;
            n[axis] = Mathf.Sign(q[axis]);
            normal = rotation * n;
            return radius + h[axis] - Mathf.Abs(q[axis]);
        }
    }

    /// <summary>A sphere whose radius is scaled by the largest axis of its transform's scale.</summary>
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        float WorldRadius
        {
            get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
        }

        internal override Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal override float BoundingRadius { get { return WorldRadius; } }
        public override Bounds bounds { get { return new Bounds(WorldCenter, Vector3.one * (WorldRadius * 2f)); } }

        internal override bool Cast(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 o = ray.origin - WorldCenter;
            float r = WorldRadius, b = Vector3.Dot(o, ray.direction), c = o.sqrMagnitude - r * r, disc = b * b - c;
            distance = 0f;
            normal = Vector3.zero;
            if (c < 0f || disc < 0f || b > 0f) return false;
            distance = -b - Mathf.Sqrt(disc);
            normal = (ray.GetPoint(distance) - WorldCenter).normalized;
            return true;
        }

        internal override float Overlap(Vector3 p, float radius, out Vector3 normal)
        {
            Vector3 d = p - WorldCenter;
            float m = d.magnitude;
            normal = m > 1e-6f ? d / m : Vector3.up;
            return radius + WorldRadius - m;
        }
    }
}
