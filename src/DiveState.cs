/*
 * Goalkeeper dive: on entry it mirrors the model toward the side stored in gkBallPositionX, picks
 * a high, mid or low dive from the ball's height, and listens for the animation's end. Each frame
 * it slides the keeper sideways and, at most once per dive, deflects a ball that is within reach
 * and below gkHeight. The animation's end fires AnimationEnded, which the machine maps to LieDown.
 */
using UnityEngine;

public class DiveState : State
{
	bool hasSaved;
	GoalKeeper goalKeeper;
	Transform playerTransform;
	Match match;
	float direction;

	public DiveState(StateID stateID, GoalKeeperStateMachine stateMachine, GoalKeeper goalKeeper, Transform playerTransform)
	{
		init(stateID);
		this.stateMachine = stateMachine;
		this.goalKeeper = goalKeeper;
		this.playerTransform = playerTransform;
		match = MatchManager.instance.currentMatch;
	}

	public override void doBefore()
	{
		hasSaved = false;
		playerTransform.localScale = Vector3.one;

		// Mathf.Sign gives 1 for zero, so a ball at exactly x = 0 dives to the positive side.
		direction = Mathf.Sign(stateMachine.gkBallPositionX);

		// A negative x scale mirrors the model: direction 1 gives x scale -0.115, direction -1
		// gives 0.115.
		goalKeeper.goalKeeperModel.localScale = new Vector3(-direction*0.115f,0.115f,0.115f);

		if (goalKeeper.ball.transform.position.y > 1.5f)
		{
			goalKeeper.animator.highDive();
		}
		else if (goalKeeper.ball.transform.position.y > 0.75f)
		{
			goalKeeper.animator.midDive();
		}
		else
		{
			goalKeeper.animator.lowDive();
		}

		goalKeeper.animator.onAnimationEnd += animationEnded;
	}

	public override void update()
	{
		// Moves along the keeper's right axis at gkDiveLength units per second; only x and z are
		// applied, so height stays fixed.
		Vector3 playerNewPosition = playerTransform.position + goalKeeper.transform.right*direction* match.matchConfig.matchData.gkDiveLength*Time.deltaTime;
		playerTransform.position = new Vector3(playerNewPosition.x, playerTransform.position.y, playerNewPosition.z);

		Vector3 localBallPosition = Vector3.zero;
		bool isBallNull = false;
		if (goalKeeper.ball == null)
		{
			isBallNull = true;
		}
		else
		{
			localBallPosition = goalKeeper.transform.InverseTransformPoint (goalKeeper.ball.transform.position);
		}

		// hasSaved is set on the first frame the ball is in reach, even when it is too high to
		// deflect, so no later frame retries.
		if (!hasSaved 
		    && !isBallNull 
		    && Mathf.Abs(localBallPosition.x) < match.matchConfig.matchData.gkDiveLength)
		{
			hasSaved = true;
			if (goalKeeper.ball.transform.position.y < ConfigurationParameters.gkHeight)
			{
				goalKeeper.ball.rigidbody.velocity = -goalKeeper.transform.forward * 5f;
				goalKeeper.ball.rigidbody.angularVelocity *= .25f;
				goalKeeper.ball.saved();
				AudioManager.instance.play (AudioIds.BallHitDefender);
				AudioManager.instance.play (AudioIds.CrowdNearMiss);
				MessageBus.instance.dispatchBallSaved ();
			}

		}
	}

	private void animationEnded(string animationName)
	{
		// Unsubscribing first keeps this handler from firing again on a later dive.
		goalKeeper.animator.onAnimationEnd -= animationEnded;
		stateMachine.performTransition(Transition.AnimationEnded);
	}
}
