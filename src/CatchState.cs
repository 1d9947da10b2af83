/*
 * Goalkeeper catch state. On entry it picks an animation by ball height: above 1.5 is high, above
 * 0.75 is mid, else low, so 1.0 gives mid. On the first update after entry, a ball below gkHeight
 * is marked saved, moved to the keeper's x and z, sent back at 2.5 along the keeper's backward
 * direction, and loses three quarters of its spin. When the animation ends, the handler
 * unsubscribes itself and fires the transition.
 */
using UnityEngine;

public class CatchState : State
{
	private GoalKeeper goalKeeper;
	private bool hasSaved;

	public CatchState(StateID stateID, GoalKeeperStateMachine stateMachine, GoalKeeper goalKeeper)
	{
		init(stateID);
		
		this.stateMachine = stateMachine;

		this.goalKeeper = goalKeeper;
	}

	public override void doBefore ()
	{
		// hasSaved is reset on each entry, so the save check runs exactly once per catch.
		hasSaved = false;
		
		if(goalKeeper.ball.transform.position.y > 1.5f)
		{
			goalKeeper.animator.highCatch();
		}
		else if(goalKeeper.ball.transform.position.y > 0.75f)
		{
			goalKeeper.animator.midCatch();
		}
		else
		{
			goalKeeper.animator.lowCatch();
		}
		
		goalKeeper.animator.onAnimationEnd += animationEnded;
	}

	public override void update ()
	{
		if(!hasSaved)
		{
			hasSaved = true;
			if(goalKeeper.ball.transform.position.y < ConfigurationParameters.gkHeight)
			{
				goalKeeper.ball.saved();
				goalKeeper.ball.transform.position = new Vector3(goalKeeper.transform.position.x, goalKeeper.ball.transform.position.y, goalKeeper.transform.position.z);
				goalKeeper.ball.rigidbody.velocity = -goalKeeper.transform.forward * 2.5f;
				goalKeeper.ball.rigidbody.angularVelocity *= 0.25f;
				
				AudioManager.instance.play(AudioIds.BallHitDefender);

				MessageBus.instance.dispatchBallSaved();
			}
		}
	}

	private void animationEnded(string animationName)
	{
		goalKeeper.animator.onAnimationEnd -= animationEnded;
		stateMachine.performTransition(Transition.AnimationEnded);
	}
}
