/*
 * Marks a spawn point; BallManager uses power to scale that point's pass impulse.
 */
using UnityEngine;

public class BallPoint : MonoBehaviour
{
	public float power;
}
