/*
 * Global event hub. A singleton GameObject is created on first access and holds public Action
 * fields. Game code subscribes to these with += and raises them through the dispatch methods, each
 * of which does nothing when there are no subscribers. The four position dispatches project a
 * world position to screen space with Camera.main, convert it through
 * StickUtil.screenToCameraCoordinates, and send the result as a Vector2.
 */
using System;
using UnityEngine;

public class MessageBus : MonoBehaviour
{
	static MessageBus _instance;
	public static MessageBus instance
	{
		get
		{
			if (_instance == null)
			{
				// Created lazily; Unity's null check also treats a destroyed bus as missing, so a
				// new one would be made.
				_instance = new GameObject("MessageBus").AddComponent<MessageBus>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Public fields, so assigning with = instead of += replaces every existing subscriber.
	/// </summary>
	public Action<BallHitInfo> BallHit;
	public Action<Ball> BallInGoal;
	public Action<Ball> BallHitDefender;
	public Action<Ball> BallHitPost;
	
	public Action<Ball> BallMissed;
	public Action<Ball> BallDestroyed;
	public Action<Vector2> BallHitGoalPost;
	public Action<Vector2> BallHitGoalCrossBar;
	public Action<Vector2> BallCloseToPost;
	public Action<Vector2> BallMissedGoalPost;
	public Action BallSaved;

	public Action<bool> GamePaused;
	public Action GameEnded;
	
	
	public void dispatchBallHit(BallHitInfo ballHitInfo)
	{
		if (BallHit != null)
		{
			BallHit(ballHitInfo);
		}
	}
	
	public void dispatchBallInGoal(Ball b)
	{
		if (BallInGoal != null)
		{
			BallInGoal(b);
		}
	}

	public void dispatchBallHitDefender(Ball b)
	{
		if (BallHitDefender != null)
		{
			BallHitDefender(b);
		}
	}
	
	public void dispatchBallHitPost(Ball b)
	{
		if (BallHitPost != null)
		{
			BallHitPost(b);
		}
	}

	public void dispatchBallMissed(Ball b)
	{
		if (BallMissed != null)
		{
			BallMissed(b);
		}
	}
	
	public void dispatchBallDestroyed(Ball b)
	{
		if (BallDestroyed != null)
		{
			BallDestroyed(b);
		}
	}
	
	public void dispatchBallSaved()
	{
		if (BallSaved != null)
		{
			BallSaved();
		}
	}
	
	public void dispatchGamePaused(bool inPause)
	{
		if (GamePaused != null)
		{
			GamePaused(inPause);
		}
	}
	
	public void dispatchGameEnded()
	{
		if (GameEnded != null)
		{
			GameEnded();
		}
	}

	//current positions
	public void dispatchBallHitGoalPost(Vector3 ballPosition)
	{
		// Assigning the Vector3 screen point to a Vector2 drops its depth component.
		Vector2 ballScreenPos = Camera.main.WorldToScreenPoint(ballPosition);
		Vector3 newPosition = StickUtil.screenToCameraCoordinates(ballScreenPos);
		
		if (BallHitGoalPost != null)
		{
			BallHitGoalPost((Vector2) newPosition);
		}
	}
	
	public void dispatchBallHitGoalCrossBar(Vector3 ballPosition)
	{
		Vector2 ballScreenPos = Camera.main.WorldToScreenPoint(ballPosition);
		Vector3 newPosition = StickUtil.screenToCameraCoordinates(ballScreenPos);
		
		if (BallHitGoalCrossBar != null)
		{
			BallHitGoalCrossBar((Vector2) newPosition);
		}
	}
	
	public void dispatchBallCloseToPost(Vector3 ballPosition)
	{
		Vector2 ballScreenPos = Camera.main.WorldToScreenPoint(ballPosition);
		Vector3 newPosition = StickUtil.screenToCameraCoordinates(ballScreenPos);
		
		if (BallCloseToPost != null)
		{
			BallCloseToPost((Vector2) newPosition);
		}
	}
	
	public void dispatchBallMissedGoalPost(Vector3 ballPosition)
	{
		Vector2 ballScreenPos = Camera.main.WorldToScreenPoint(ballPosition);
		Vector3 newPosition = StickUtil.screenToCameraCoordinates(ballScreenPos);
		
		if (BallMissedGoalPost != null)
		{
			BallMissedGoalPost((Vector2) newPosition);
		}
	}

	/// <summary>
	/// Sets nine of the event fields to null, dropping all their subscribers. Anything that still
	/// needs these events must subscribe again, as the HUD init methods do for GamePaused.
	/// </summary>
	public void clear()
	{
		BallHit = null;
		BallInGoal = null;
		BallHitDefender = null;
		BallHitPost = null;
		BallMissed = null;
		BallDestroyed = null;
		BallSaved = null;
		GamePaused = null;
		GameEnded = null;
	}
}
