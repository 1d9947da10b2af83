/*
 * Base for goalkeeper states: holds the state's ID, its owning machine and a table from transition
 * to target state ID; subclasses override doBefore, update and doAfter.
 */
using System.Collections.Generic;

public class State
{
	protected GoalKeeperStateMachine stateMachine;
	protected StateID stateID;
	protected Dictionary<Transition, StateID> transitionList = new Dictionary<Transition, StateID>();

	public State()
	{
	}

	#region virtual methods

	public virtual void doBefore()
	{
	}

	public virtual void doAfter()
	{
	}

	public virtual void update()
	{
	}

	#endregion

	protected void init(StateID stateID)
	{
		this.stateID = stateID;
	}
		
	#region transition methods

	public void addTransition(Transition transition, StateID id)
	{
		// Dictionary.Add throws if this state already has the same transition.
		transitionList.Add (transition, id);
	}

	public StateID stateToTransition(Transition transition)
	{
		if (transitionList.ContainsKey (transition)) 
		{
			return transitionList [transition];
		}

		// NoState tells the machine this state has no such transition.
		return StateID.NoState;
	}

	#endregion

	public StateID ID
	{
		get{ return stateID; }
	}
}
