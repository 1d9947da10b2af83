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
	private bool isGettingUp;

	public override void doBefore ()
	{
		// When a new reaction is pending the keeper skips lying down and reacts at once.
		if (!stateMachine.hasToReact)
		{
			getUpTimeCounter = ConfigurationParameters.gkGetUpTime;
			isGettingUp = false;
		} 
		else 
		{
			stateMachine.performTransition (Transition.BallHit);
		}
	}

	public override void update ()
	{
		getUpTimeCounter -= Time.deltaTime;
		// Once the timer runs out, standUp runs and the handler is added, once; the animation's
		// end then makes the transition.
		if (getUpTimeCounter < 0 && !isGettingUp) 
		{
			isGettingUp = true;
			goalKeeper.animator.standUp();
			goalKeeper.animator.onAnimationEnd += animationEnded;
		}
	}

	/// <summary>
	/// Removes the one subscription that update added.
	/// </summary>
	private void animationEnded(string animationName)
	{
		goalKeeper.animator.onAnimationEnd -= animationEnded;
		stateMachine.performTransition(Transition.GetUp);
	}
}
