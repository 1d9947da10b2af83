/*
 * Trigger that tells any Ball entering it that it passed over the crossbar and ignores other
 * colliders.
 */
using UnityEngine;

public class OverTheCrossbarTrigger : MonoBehaviour 
{
	void OnTriggerEnter (Collider other) 
	{
        Ball ball = other.GetComponent<Ball>();

        if (ball != null)
        {
            ball.overCrossbar();
        }
	}
}
