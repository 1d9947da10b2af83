/*
 * Walks the goalkeeper back to his home spot set by setGKPosition at gkSpeed, stepping on the way
 * and idling once there; entering the state starts idle.
 */
using UnityEngine;

public class StandUpState : State
{
	public StandUpState(StateID stateID, GoalKeeperStateMachine stateMachine, GoalKeeperAnimator playerAnimator, Transform playerTransform)
	{
		init (stateID);
		this.stateMachine = stateMachine;
		this.playerTransform = playerTransform;
		this.playerAnimator = playerAnimator;
		match = MatchManager.instance.currentMatch;
	}

	GoalKeeperAnimator playerAnimator;
	Transform playerTransform;
	Vector3 initialPosition;
	Match match;

	public override void doBefore ()
	{
		playerAnimator.idle ();
	}

	public override void update()
	{
		if(playerTransform.position != initialPosition)
		{
			// The direction is flattened, so he moves along the ground at gkSpeed units per
			// second.
			Vector3 direction = (new Vector3(initialPosition.x,0,initialPosition.z) - new Vector3(playerTransform.position.x,0,playerTransform.position.z)).normalized;
			Vector3 newPosition = playerTransform.position + direction * match.matchConfig.matchData.gkSpeed * Time.deltaTime;
			playerTransform.position = newPosition;
			// Within about 0.16 of home on the ground (squared distance 0.025) he snaps onto the spot
			// and idles, so he does not overshoot and step back and forth.
			if((new Vector3(initialPosition.x, playerTransform.position.y, initialPosition.z) - playerTransform.position).sqrMagnitude < 0.025f)
			{
				playerAnimator.idle();
				playerTransform.position = new Vector3(initialPosition.x, playerTransform.position.y, initialPosition.z);
			}
			else
			{
				playerAnimator.step();
			}
		}
	}

	public void setInitialPosition(Vector3 position)
	{
		initialPosition = position;
	}
}
