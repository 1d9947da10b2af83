/*
 * Holds one touch as TouchTracker copies it from Unity input, plus the frame time, and prints the
 * finger id first in its string form.
 */
using UnityEngine;

public struct TouchTrackerTouch 
{
    public Vector2 position;
    public Vector2 deltaPosition;
    public float deltaTime;
    public TouchPhase phase;
    public int fingerId;

    public override string ToString()
    {
        return string.Format("[FingerId: {4}, Pos: {0}, DPos: {1}, DTime: {2}, Phase: {3}]",
                             position, deltaPosition, deltaTime, phase, fingerId);
    }
}
