/*
 * Gives a Magnus-style push, the cross product of spin and velocity times 0.025 times time; spin
 * (0,10,0) and velocity (0,0,20) over 1 give (5,0,0).
 */
using UnityEngine;

public class BallMagnus
{
	private const float magnusFactor = 0.025f;
	
	private Rigidbody ballRigidbody;
	
	public BallMagnus(Rigidbody ballRigidbody)
	{
		this.ballRigidbody = ballRigidbody;	
	}
	
	public Vector3 calculateDirection(float time)
	{
		Vector3 direction = Vector3.zero;
		direction = Vector3.Cross(ballRigidbody.angularVelocity, ballRigidbody.velocity);
		direction *= magnusFactor * time;
		return direction;
	}
}
