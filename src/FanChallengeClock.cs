using UnityEngine;

/// <summary>
/// Countdown to the end of the week's fixture, as days:hours:minutes:seconds.
/// </summary>
public class FanChallengeClock : MonoBehaviour
{
	public TextMesh time;

	/// <summary>
	/// A time already past shows zero.
	/// </summary>
	public void SetTime(long seconds)
	{
		time.text = StickUtil.formatFanChallengeTime(seconds < 0 ? 0 : seconds);
	}
}
