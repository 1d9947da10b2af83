/*
 * init must run before win or lose: it finds and starts the animator, builds the defender from the
 * team config, and hands the animator to the child collider.
 */
using UnityEngine;

public class Defender : MonoBehaviour {
	
	DefenderAnimator animator;
	PlayerBuilder playerBuilder;
	DefenderCollider defenderCollider;

	public void init(TeamConfig teamConfig)
	{
		animator = GetComponent<DefenderAnimator> ();
		animator.init ();
		playerBuilder = GetComponent<PlayerBuilder> ();
		playerBuilder.createDefender (teamConfig);
		defenderCollider = GetComponentInChildren<DefenderCollider> ();
		defenderCollider.init (animator);
	}

	public void win()
	{
		animator.win ();
	}

	public void lose()
	{
		animator.lose ();
	}
}
