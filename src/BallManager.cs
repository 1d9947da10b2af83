/*
 * Spawns balls at random BallPoint children, optionally mirrored, passes each one and hands it to
 * the current SwipeHit. On every unpaused FixedUpdate after init, it copies the swipe state and
 * forwards a flag marking a freshly spawned ball. numBalls tracks live balls so hasMoreBalls can
 * report when none are left. If the game is paused during init, the first spawn waits for the
 * unpause event.
 */
using System;
using UnityEngine;

public class BallManager : MonoBehaviour
{
	internal SwipeHit.HitState state;
	
	private bool isPaused;
	private bool initialised;
	private bool instantiateAfterPause;
	private SwipeHit currentSwipeHit;
	
	public GameObject ballPrefab;
	public GameObject goldenBallPrefab;
	private BallPoint[] points;
	
	private int index;

	private int numBalls;
	
	private BootsData bootsData;
	
	#region Monobehaviour methods
	
	void Awake()
	{
		MessageBus.instance.GamePaused += gamePaused;
	}
	
	void FixedUpdate()
	{
		// Nothing runs until init has created the swipe hit.
		if(initialised && !isPaused)
		{
			updateManager();
		}
	}
	
	private bool newBall = false;
	
	private void updateManager()
	{
		state = currentSwipeHit.state;

		// newBall is true for exactly one update after a spawn and is cleared right after it is
		// passed on.
		currentSwipeHit.updateSwipe(newBall);
		
		if(newBall)
		{
			newBall = false;
		}
	}

	#endregion
	
	#region Public methods

	public void init(BootsData bootsData)
	{
		numBalls = 0;
		
		this.bootsData = bootsData;
		
		points = GetComponentsInChildren<BallPoint>();
		currentSwipeHit = new ParameterSwipeHit(bootsData);
		
		// While paused, the first ball waits until gamePaused(false) spawns it.
		if(!isPaused)
		{
			instantiateBall();
		}
		else
		{
			instantiateAfterPause = true;
		}
		
		initialised = true;
		newBall = false;
	}

	private void gamePaused(bool isPaused)
	{
		this.isPaused = isPaused;
		
		if(!isPaused && instantiateAfterPause)
		{
			instantiateAfterPause = false;
			instantiateBall();
		}
	}

	public void destroyBall(Ball ball)
	{
		// The count drops before the destroyed event is sent, so handlers reading hasMoreBalls
		// already see the new count.
		numBalls--;
		
		MessageBus.instance.dispatchBallDestroyed(ball);
		
		GameObject.Destroy(ball.gameObject);
	}
	
	public Ball instantiateBall()
	{
		return instantiateBallFromPrefab(ballPrefab, false);
	}

	public Ball instantiateGoldenBall()
	{
		Ball[] balls = GameObject.FindObjectsOfType<Ball>();
		foreach(Ball ball in balls)
		{
			MessageBus.instance.dispatchBallDestroyed(ball);
			GameObject.Destroy(ball.gameObject);
			// Counted off after the dispatch, so the end set up for the golden ball does not run
			// on these balls.
			numBalls--;
		}
		
		
		return instantiateBallFromPrefab(goldenBallPrefab, true);
	}

	private Ball instantiateBallFromPrefab(GameObject prefab, bool isGolden)
	{
		numBalls++;
		
		index = UnityEngine.Random.Range(0, points.Length);

		// A golden ball always starts from the fifth point, so at least five BallPoint children
		// are needed. The random index is drawn either way.
		BallPoint point = isGolden ? points[4] : points[index];
		float power = point.power;
		Vector3 localPosition = point.transform.localPosition;
		Vector3 localDirection = transform.InverseTransformDirection(point.transform.right);
		
		//random mirroring
		bool mirror = UnityEngine.Random.Range(0f, 1f) > 0.5f;
		// Mirroring flips x about the manager's local x=0 plane: a point at local x 3 with
		// direction x 0.8 spawns at -3 with direction x -0.8.
		if(mirror)
		{
			localPosition = new Vector3(-localPosition.x, localPosition.y, localPosition.z);
			localDirection = new Vector3(-localDirection.x, localDirection.y, localDirection.z);
		}
		
		Vector3 position = transform.TransformPoint(localPosition);
		Vector3 direction = transform.TransformDirection(localDirection);
		
		Ball ball = (Instantiate(prefab) as GameObject).GetComponent<Ball>();
		ball.transform.position = position;
		// init runs before pass, so the trail and pause listener exist before any force is
		// applied.
		ball.init(this, bootsData.trailColor, isGolden);
		
		ball.pass(direction, power);
		
		newBall = true;
		currentSwipeHit.init(ball);
		
		return ball;
	}

	public bool hasMoreBalls
	{
		// Counts balls spawned minus balls destroyed.
		get { return numBalls > 0; }
	}
	
	#endregion
}
