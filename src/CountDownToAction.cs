using System;
using UnityEngine;

/// <summary>
/// Raises onComplete once after the given seconds of game time, then destroys its own object, so a
/// held reference reads as null afterwards.
/// </summary>
public class CountDownToAction : MonoBehaviour
{
	public Action onComplete;

	private float timeLeft;

	public static CountDownToAction createCountdown(float seconds)
	{
		CountDownToAction countDown = new GameObject("CountDownToAction").AddComponent<CountDownToAction>();
		countDown.timeLeft = seconds;
		return countDown;
	}

	private void Update()
	{
		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0f)
		{
			if (onComplete != null)
			{
				onComplete();
			}
			Destroy(gameObject);
		}
	}
}
