/*
 * Drives the goalkeeper through StandUp, React, Catch, Dive and LieDown states, forwarding update
 * to the current one and switching states when a state or event calls performTransition.
 * setGKPosition must run when the keeper is placed: it turns him square to the shot line and works
 * out how far left and right he may reach. States share data through its public fields: ReactState
 * writes gkBallPositionX for DiveState, and reads initialPosition, leftPos and rightPos.
 * hasToReact is cleared by ReactState and read by LieDownState.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoalKeeperStateMachine
{
	public Vector3 worldLeftPos;
	public Vector3 worldRightPos;

	public Vector3 leftPos;
	public Vector3 rightPos;

	/// <summary>
	/// Goal post spots in world space, used as the two ends of the goal line.
	/// </summary>
	public Vector3 leftPostPosition = new Vector3(-3.75f, 0, 0.25f);
	public Vector3 rightPostPosition = new Vector3(3.75f, 0, 0.25f);

	
	private List<State> stateList;

	private State currentState;
	
	private StandUpState standUpState;

	private Transform goalKeeperTransform;

	public Plane plane;
	/// <summary>
	/// Keeper home spot from setGKPosition, also used by ReactState when testing hit points.
	/// </summary>
	public Vector3 initialPosition;
	private GoalKeeper goalKeeper;

	public bool hasToReact;
	public float gkBallPositionX;

	public GoalKeeperStateMachine (GoalKeeper goalKeeper,GoalKeeperAnimator playerAnimator, Transform playerTransform)
	{
		this.goalKeeper = goalKeeper;
		goalKeeperTransform = goalKeeper.transform;

		stateList = new List<State> ();
		// Graph: StandUp goes to React on BallHit; React goes to Catch, Dive or back to StandUp;
		// Catch ends in StandUp; Dive ends in LieDown, which gets up to StandUp or reacts again on
		// BallHit.
		standUpState = new StandUpState (StateID.StandUp, this, playerAnimator,playerTransform);
		standUpState.addTransition (Transition.BallHit, StateID.React);

		ReactState reactState = new ReactState (StateID.React, this, goalKeeper, playerTransform);
		reactState.addTransition (Transition.PerformCatch, StateID.Catch);
		reactState.addTransition (Transition.PerformDive, StateID.Dive);
		reactState.addTransition (Transition.GoBack, StateID.StandUp);

		CatchState catchState = new CatchState (StateID.Catch, this, goalKeeper);
		catchState.addTransition (Transition.AnimationEnded, StateID.StandUp);

		DiveState diveState = new DiveState (StateID.Dive, this, goalKeeper,playerTransform);
		diveState.addTransition (Transition.AnimationEnded, StateID.LieDown);

		LieDownState lieDown = new LieDownState (StateID.LieDown, this, goalKeeper);
		lieDown.addTransition (Transition.GetUp, StateID.StandUp);
		lieDown.addTransition (Transition.BallHit, StateID.React);

		// standUpState is added first, so it is the starting state.
		addState (standUpState);
		addState (reactState);
		addState (catchState);
		addState (diveState);
		addState (lieDown);
	}

	public void update()
	{
		currentState.update ();
	}

	public void addState(State newState)
	{
		// Only the first state added becomes current; later ones just join the list.
		if (stateList.Count == 0) {
			currentState = newState;
		}
		stateList.Add (newState);
	}

	public void performTransition(Transition transition)
	{
		// A transition the current state does not define gives NoState, and nothing changes.
		StateID newStateID = currentState.stateToTransition (transition);
		if (newStateID != StateID.NoState) 
		{
			foreach (State state in stateList) 
			{
				if(state.ID == newStateID)
				{
					// doAfter of the old state runs before the switch and doBefore of the new one
					// after it, so a doBefore that calls performTransition itself (as LieDown
					// does) chains from the new state.
					currentState.doAfter();
					currentState = state;
					currentState.doBefore();
					break;
				}
			}
		}
	}

	public StateID currentStateID
	{
		get{ return currentState.ID; }
	}

	public void setGKPosition(Vector3 cameraPosition, Vector3 position)
	{
		initialPosition = position;

		float length = 100;
		goalKeeperTransform.transform.localScale = Vector3.one;

		Vector3 planeDirection;
		Vector3 planeCross;
		
		// Camera on the left uses the keeper-to-left-post line, otherwise the right-post-to-keeper
		// line; crossing it with up gives a ground normal. With the keeper at the origin and
		// camera left, the direction is (-3.75, 0, 0.25), the cross is (-0.25, 0, -3.75), and he
		// faces (0.25, 0, 3.75).
		if(cameraPosition.x < 0) 
		{
			planeDirection = new Vector3 (leftPostPosition.x,0, leftPostPosition.z) - new Vector3(position.x,0,position.z);
			planeCross = Vector3.Cross (planeDirection, Vector3.up);
		}
		else
		{
			planeDirection = new Vector3(position.x,0,position.z) - new Vector3(rightPostPosition.x,0,rightPostPosition.z);
			planeCross = Vector3.Cross (planeDirection, Vector3.up);
		}
		
		goalKeeperTransform.rotation = Quaternion.LookRotation (-planeCross);


		Vector3 keeperDirection = (cameraPosition - position).normalized;

		goalKeeper.goalKeeperModel.rotation = Quaternion.LookRotation (keeperDirection);

		BoxCollider collider = goalKeeperTransform.GetComponent<BoxCollider>();
		RaycastHit hit;

		// Rays from the camera toward each post, flattened to the ground, hit the keeper's box
		// collider; the hit points become his reachable ends. A miss leaves the previous end in
		// place.
		Vector3 leftDirection = ((new Vector3(leftPostPosition.x,0,leftPostPosition.z)) -  (new Vector3(cameraPosition.x,0,cameraPosition.z))).normalized;
		Ray leftRay = new Ray (cameraPosition, leftDirection);
		Debug.DrawRay (cameraPosition, leftDirection * length, Color.green, 10);
		if (collider.Raycast (leftRay, out hit, length)) 
		{
			worldLeftPos = new Vector3(hit.point.x,0,hit.point.z);
		}

		Vector3 rightDirection = ( (new Vector3(rightPostPosition.x,0,rightPostPosition.z)) -  (new Vector3(cameraPosition.x,0,cameraPosition.z))).normalized;
		Ray rightRay = new Ray(cameraPosition, rightDirection);
		Debug.DrawRay (cameraPosition, rightDirection * length, Color.green, 10);
		if (collider.Raycast (rightRay, out hit, length)) 
		{
			worldRightPos = new Vector3(hit.point.x,0,hit.point.z);
		}
		
		// Each end is pushed 0.5 further out, away from the home spot.
		Vector3 worldRightDirection = (worldRightPos - initialPosition).normalized;
		worldRightPos = worldRightPos + worldRightDirection*0.5f;
		
		Vector3 worldLeftDirection = (worldLeftPos - initialPosition).normalized;
		worldLeftPos = worldLeftPos + worldLeftDirection*.5f;
		
		standUpState.setInitialPosition(position);
		
		Debug.DrawLine (goalKeeperTransform.position, worldRightPos, Color.green, 50);
		Debug.DrawLine (goalKeeperTransform.position, worldLeftPos, Color.green, 50);
		
		// Converted after the rotation is set, so leftPos.x and rightPos.x are lateral limits in
		// the keeper's own frame.
		rightPos = goalKeeperTransform.InverseTransformPoint (worldRightPos);
		leftPos = goalKeeperTransform.InverseTransformPoint (worldLeftPos);
	}

	public Vector3 calculateRelativePosition(Vector3 origin, Vector3 position)
	{
		// Temporarily moves the keeper to origin so the point is measured as if he stood there
		// with his current rotation and scale, then puts him back.
		Vector3 currentPosition = goalKeeper.transform.position;
		goalKeeper.transform.position = origin;
		Vector3 relativePosition = goalKeeper.transform.InverseTransformPoint (position);
		goalKeeper.transform.position = currentPosition;

		return relativePosition;
	}
}
