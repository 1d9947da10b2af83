/*
 * Scene singleton that holds anchor Transforms around the screen and shared tween time and easing,
 * plus static helpers that move a position onto an anchor along chosen axes.
 */
using UnityEngine;

public class TweenHelper : MonoBehaviour
{
	private static TweenHelper _instance;
	public static TweenHelper instance {
		get {
			if (_instance == null) {
				// Found lazily with FindObjectOfType and cached. The getter returns null if no
				// TweenHelper is in the scene, and searches again after the cached one is
				// destroyed, since Unity's null check treats destroyed objects as null.
				_instance = GameObject.FindObjectOfType<TweenHelper>();
			}
			return _instance;
		}
	}

	public Transform topLeft;
	public Transform top;
	public Transform topRight;
	public Transform right;
	public Transform bottomRight;
	public Transform bottom;
	public Transform bottomLeft;
	public Transform left;
	public Transform scrollOutRight;
	public Transform scrollOutLeft;

	public static float TWEEN_TIME = .3f;
	public static GoEaseType EASE_TYPE = GoEaseType.QuadIn;

	public enum TargetType
	{
		JUST_X,
		JUST_Y,
		X_AND_Y
	}

	/// <summary>
	/// Uses X_AND_Y by default.
	/// </summary>
	public static Vector3 getTargetPosition(Vector3 whatYoureSetting, Transform whatYoureSettingTo)
	{
		return getTargetPosition(whatYoureSetting, whatYoureSettingTo, TargetType.X_AND_Y);
	}

	/// <summary>
	/// z always comes from the current position. For example, JUST_X with current position (5,2,1)
	/// and an anchor at (9,7,0) gives (9,2,1).
	/// </summary>
	public static Vector3 getTargetPosition(Vector3 whatYoureSetting, Transform whatYoureSettingTo, TargetType type)
	{
		switch (type) {
		case TargetType.JUST_X:
			return new Vector3(whatYoureSettingTo.position.x, whatYoureSetting.y, whatYoureSetting.z);
		case TargetType.JUST_Y:
			return new Vector3(whatYoureSetting.x, whatYoureSettingTo.position.y, whatYoureSetting.z);
		case TargetType.X_AND_Y:
			return new Vector3(whatYoureSettingTo.position.x, whatYoureSettingTo.position.y, whatYoureSetting.z);
		// Only reached for a value outside the three enum members.
		default:
			return Vector3.zero;
		}
	}
}
