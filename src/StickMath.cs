using UnityEngine;

/// <summary>
/// Math helpers beside StickUtil.
/// </summary>
public class StickMath
{
	/// <summary>
	/// Angle in degrees, -180 to 180, from one direction to another, positive when the second lies
	/// clockwise of the first: from (0, 1) to (1, 0) is 90.
	/// </summary>
	public static float signedAngle(Vector2 from, Vector2 to)
	{
		return Mathf.Atan2(from.y * to.x - from.x * to.y, from.x * to.x + from.y * to.y) * Mathf.Rad2Deg;
	}
}
