/*
 * Plays a defender's Animator states by name; init finds the Animator among the children and
 * starts idle, and it must run before flinch, win or lose.
 */
using UnityEngine;

public class DefenderAnimator : MonoBehaviour {

	private Animator animator;

	/// <summary>
	/// These state names go to Animator.Play, so each must match a state in the controller.
	/// </summary>
	private class AnimationNames
	{
		public static string DefenderIdle = "Idle_Anim";
		public static string DefenderFlinch = "Flinch_Anim";
		public static string DefenderJumpToWave = "JumpToWave_Anim";
		public static string DefenderLose = "Lose_Anim";
	}

	public void init()
	{
		animator = GetComponentInChildren<Animator> ();

		animator.Play (AnimationNames.DefenderIdle);
	}

	public void flinch()
	{
		animator.Play (AnimationNames.DefenderFlinch);
	}

	public void win()
	{
		animator.Play (AnimationNames.DefenderJumpToWave);
	}

	public void lose()
	{
		animator.Play (AnimationNames.DefenderLose);
	}
}
