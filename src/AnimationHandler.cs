/*
 * Plays legacy Animation clips by name; skipToEnd jumps a clip to its last frame, and an
 * animation's end is passed on to any animationEnd subscriber.
 */
using UnityEngine;
using System;

public class AnimationHandler : MonoBehaviour
{
	public Action<string> animationEnd;

	public void playAnimation(string animationName)
	{
		animation.Play (animationName);
	}

	public void skipToEnd(string animationName)
	{
		animation.Play ( animationName);
		animation [animationName].normalizedTime = 1;
	}
	
	private void onAnimationEnd(string animationName)
	{ 
		if (animationEnd != null) 
		{
			animationEnd (animationName);
		}
	}

}
