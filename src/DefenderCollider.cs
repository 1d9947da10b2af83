/*
 * Invisible hit box for a defender: a Ball touching it makes the defender flinch, plays the hit
 * sound and notifies the ball.
 */
using UnityEngine;

public class DefenderCollider : MonoBehaviour {
	
	DefenderAnimator animator;
	MeshRenderer meshRenderer;
	
	public void init(DefenderAnimator animator)
	{
		this.animator = animator;
		meshRenderer = GetComponent<MeshRenderer>();
		meshRenderer.enabled = false;
	}

	void OnCollisionEnter(Collision collision)
	{
		Ball ball = collision.collider.GetComponent<Ball> ();
		// Collisions with anything lacking a Ball component are ignored.
		if (ball != null) 
		{
			animator.flinch();
			AudioManager.instance.play(AudioIds.BallHitDefender);
			ball.hitDefender();
		}
	}
}
