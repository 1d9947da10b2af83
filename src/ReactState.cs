/*
 * Goalkeeper reaction while the ball is in flight. Every 0.05 seconds it samples the ball, extends
 * the line through the last two samples to the keeper's box collider, and keeps that hit as the
 * target if it lies between the reach limits. While the ball is farther than the offset in the
 * keeper's forward direction he steps toward the target; once it is closer he casts along the
 * ball's velocity and chooses catch, dive or going back. A defender hit noted through MessageBus
 * makes a missed line send him back.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReactState : State 
{
	public ReactState(StateID stateID, GoalKeeperStateMachine stateMachine, GoalKeeper goalKeeper, Transform playerTransform)
	{
		init (stateID);
		this.stateMachine = stateMachine;
		this.goalKeeper = goalKeeper;
		this.playerTransform = playerTransform;
		match = MatchManager.instance.currentMatch;
		boxCollider = goalKeeper.GetComponent<BoxCollider>();
	}

	GoalKeeper goalKeeper;
	Transform playerTransform;
	List<Vector3> ballPositionList;

	float readCounter;

	Vector3 targetPosition;
	Vector3 hitPosition;
	Vector3 hitDirection;
	Match match;

	BoxCollider boxCollider;
	bool hasHitDefender;
	/// <summary>
	/// Forward distance from the keeper at which he stops positioning and decides on a save.
	/// </summary>
	float offset = 1.5f;

	public override void doBefore ()
	{
		stateMachine.hasToReact = false;
		// Zero makes the first update sample at once; the seeded position gives it a pair of
		// samples to draw a line through.
		readCounter = 0;

		targetPosition =  new Vector3(playerTransform.position.x, 0, playerTransform.position.z);

		ballPositionList = new List<Vector3> ();

		ballPositionList.Add (goalKeeper.ball.transform.position);

		// Removed in doAfter or on the first notification, whichever comes first.
		MessageBus.instance.BallHitDefender += ballHitDefender;

		hasHitDefender = false;
		
	}

	public override void doAfter ()
	{
		MessageBus.instance.BallHitDefender -= ballHitDefender;
	}

	public override void update ()
	{
		if (goalKeeper.ball == null) 
		{
			stateMachine.performTransition(Transition.GoBack);
			// The rest of update reads the ball, so it stops here if there is still none.
			if ( goalKeeper.ball == null)
			{
				Debug.Log("<color=orange> Potential crash bug avoided Mk 4 </color>");
				return;
			}
		}
		goalKeeper.transform.localScale = Vector3.one;


		readCounter -= Time.deltaTime;
		if (readCounter <= 0) 
		{
			ballPositionList.Add(goalKeeper.ball.transform.position);

			// The two latest samples, 0.05 s apart, give the ball's current heading.
			Vector3 startPosition = ballPositionList[ballPositionList.Count-2];
			Vector3 endPosition = ballPositionList[ballPositionList.Count-1];

			hitDirection = (endPosition-startPosition).normalized;

			Ray ray = new Ray(startPosition, hitDirection);
			RaycastHit hit;

			if(boxCollider.Raycast(ray, out hit, 100))
			{
				Vector3 currentPosition = goalKeeper.transform.position;
				// The hit is measured from the home spot, since leftPos and rightPos were computed
				// there.
				goalKeeper.transform.position = stateMachine.initialPosition;
				Vector3 localHitPosition = goalKeeper.transform.InverseTransformPoint(hit.point);
				goalKeeper.transform.position = currentPosition;
				if(localHitPosition.x > stateMachine.leftPos.x && localHitPosition.x < stateMachine.rightPos.x)
				{
					targetPosition = hit.point;
				}
			} 
			else 
			{
				// No hit after a defender touch means the deflected ball is no longer heading at
				// the goal.
				if(hasHitDefender)
				{
					stateMachine.performTransition(Transition.GoBack);
				}
			}

			readCounter = .05f;
		}

		if (goalKeeper.ball == null) 
		{
			Debug.Log("<color=orange> Potential crash bug avoided Mk 2 </color>");
			return;
		}
		Vector3 localBallPosition = stateMachine.calculateRelativePosition (goalKeeper.transform.position, goalKeeper.ball.transform.position);

		if (Mathf.Abs (localBallPosition.z) > offset) 
		{
			Vector3 direction = (new Vector3(targetPosition.x,0,targetPosition.z) - new Vector3(playerTransform.position.x,0,playerTransform.position.z)).normalized;
			Vector3 newPosition = playerTransform.position + direction * match.matchConfig.matchData.gkSpeed * Time.deltaTime;
			Vector3 relativePosition = goalKeeper.transform.InverseTransformPoint(targetPosition);
			// Within 0.1 sideways of the target he idles instead of stepping, so he does not
			// jitter around it.
			if(Mathf.Abs(relativePosition.x) < .1f)
			{
				goalKeeper.animator.idle();
			}
			else
			{
				playerTransform.position = newPosition;
				goalKeeper.animator.step ();
			}
		}
		else
		{
			RaycastHit hit;
			Ray ray = new Ray (goalKeeper.ball.transform.position, goalKeeper.ball.rigidbody.velocity);
			if (boxCollider.Raycast (ray, out hit, 100)) 
			{
				Vector3 relativePosition = stateMachine.calculateRelativePosition (goalKeeper.transform.position, hit.point);
				stateMachine.gkBallPositionX = relativePosition.x;
				// Example with limits at -3 and 3: a hit at x = 0.3 is a catch, at x = 1.2 a dive,
				// and at x = 3.5 a return.
				bool catchPosition = Mathf.Abs (relativePosition.x) < 0.5f;
				bool divePosition = (relativePosition.x > stateMachine.leftPos.x && relativePosition.x < stateMachine.rightPos.x);
				if (catchPosition) 
				{
					stateMachine.performTransition (Transition.PerformCatch);
				} 
				else if (divePosition) 
				{
					stateMachine.performTransition(Transition.PerformDive);
				}
				else
				{
					stateMachine.performTransition(Transition.GoBack);
				}
			} 
			// After a catch or a dive the new state has no GoBack transition, so this does
			// nothing; it only matters when the velocity ray misses.
			stateMachine.performTransition(Transition.GoBack);
		}
	}

	private void ballHitDefender(Ball ball)
	{
		// Only the first defender hit matters, so the handler removes itself.
		MessageBus.instance.BallHitDefender -= ballHitDefender;
		hasHitDefender = true;
	}
}
