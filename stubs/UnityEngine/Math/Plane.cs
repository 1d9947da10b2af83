// Stands in for the Unity engine type Plane.
namespace UnityEngine
{
	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }

		public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;

		// False with enter 0 when the ray is parallel; false with a negative enter when the plane is behind.
		public bool Raycast(Ray ray, out float enter)
		{
			float along = Vector3.Dot(ray.direction, normal);
			if (Mathf.Approximately(along, 0f))
			{
				enter = 0f;
				return false;
			}
			enter = -GetDistanceToPoint(ray.origin) / along;
			return enter > 0f;
		}
	}
}
