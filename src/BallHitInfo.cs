/*
 * Holds data about one hit: position, direction, swipe speed, power, offset and ball.
 */
using UnityEngine;

public class BallHitInfo
{
	public Vector3 hitPosition;
	public Vector3 hitDirection;
	public float swipeSpeed;
	public float hitPower;
	public float ballOffset;
	public Ball ball;
}
