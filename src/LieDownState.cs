using UnityEngine;

public class LieDownState : State {

	public LieDownState(StateID stateID, GoalKeeperStateMachine stateMachine, GoalKeeper goalKeeper)
	{
		init (stateID);
		this.stateMachine = stateMachine;
		this.goalKeeper = goalKeeper;
	}

	private float getUpTimeCounter;
	private GoalKeeper goalKeeper;

	public override void doBefore ()
	{
		// When a new reaction is pending the keeper skips lying down and reacts at once.
		if (!stateMachine.hasToReact)
		{
			getUpTimeCounter = ConfigurationParameters.gkGetUpTime;
		} 
		else 
		{
			stateMachine.performTransition (Transition.BallHit);
		}
	}

	public override void update ()
	{
		getUpTimeCounter -= Time.deltaTime;
		// Once the timer runs out, standUp runs and the handler is added again on every frame
		// until the animation ends.
		if (getUpTimeCounter < 0) 
		{
			goalKeeper.animator.standUp();
			goalKeeper.animator.onAnimationEnd += animationEnded;
		}
	}

	/// <summary>
	/// Removing the handler here undoes only one of the possibly many subscriptions.
	/// </summary>
	private void animationEnded(string animationName)
	{
		goalKeeper.animator.onAnimationEnd -= animationEnded;
		stateMachine.performTransition(Transition.GetUp);
	}
}
