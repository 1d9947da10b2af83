/*
 * Converts Unity touch input into TouchTrackerTouch values on every Touches call. A shared list is
 * cleared and refilled each time and then copied out with ToArray, so each caller gets its own
 * array, which is empty when no finger is down.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TouchTracker
{
	private static List<TouchTrackerTouch> m_touches;
    private static Vector3 m_lastMousePos;

    static TouchTracker()
	{
		m_touches = new List<TouchTrackerTouch>(8);
		m_lastMousePos = Vector2.zero;
		IsTracking = false;
	}

	public static bool IsTracking { get; private set;}
	
    public static TouchTrackerTouch[] Touches(bool newBall)
    {
		return GetTouches(newBall);
    }

    public static void StartTracking()
    {
        IsTracking = true;
    }

    private static TouchTrackerTouch[] GetTouches(bool newBall)
    {
        return HandleTouch(newBall);
    }
	
	private static TouchTrackerTouch[] HandleTouch(bool newBall)
	{
		int touchCount = Input.touchCount;
		m_touches.Clear();
		for(int i = 0; i < touchCount; i ++)
		{
			Touch unityTouch = Input.GetTouch(i);
			TouchPhase phase = unityTouch.phase;
            // With newBall set, every current touch is reported as Began, so a finger already down
            // when a new ball arrives is handled as a fresh touch.
            if (newBall && phase != TouchPhase.Began) phase = TouchPhase.Began;
            
            TouchTrackerTouch newTouch = new TouchTrackerTouch
			{
				deltaPosition 	 = unityTouch.deltaPosition,
                 deltaTime       = Time.deltaTime,
                 fingerId         = unityTouch.fingerId,
                 phase            = phase,
                 position         = unityTouch.position,
            };

            m_touches.Add (newTouch);
		}

        return m_touches.ToArray();
	}
}
