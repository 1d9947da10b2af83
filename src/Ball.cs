/*
 * Drives one ball from its pass until it is destroyed. Each unpaused frame it checks whether an
 * unkicked pass has run past the camera, counts down to removal, keeps a shadow on the pitch and
 * judges once how near the posts the ball passed. Collisions and the goal trigger set flags, play
 * sounds, fade the trail and report events on MessageBus. Near-miss messages wait a quarter second
 * and are dropped if the ball scores meanwhile. Pausing stores the rigidbody's velocities and
 * freezes it, and resuming writes them back. init must run before Update, because the trail, the
 * manager and the shadow rotation are set there.
 */
using System.Collections;
using UnityEngine;

public class Ball : MonoBehaviour
{
	private bool _wentInGoal;
	
	public bool wentInGoal
	{
		get { return _wentInGoal; }
	}
	
	private bool _wentOverCrossbar;
	
	public bool wentOverCrossbar
	{
		get { return _wentOverCrossbar; }
	}

	private bool _isGolden;
	
	public bool isGolden
	{
		get { return _isGolden; }
	}
	
	private bool _didHitDefender;
	
	public bool didHitDefender
	{
		get { return _didHitDefender; }
	}

	private bool isSaved;

	/// <summary>
	/// While true, destroyTimeCounter drops by each unpaused frame's delta, and the manager
	/// destroys the ball once it goes below zero.
	/// </summary>
	private bool hasToDestroy;
	private float destroyTimeCounter;
	
	private TrailRenderer trailRenderer;
	
	private bool inPause;
	private bool hasCollided;
	private bool hasBeenKicked;
	private bool hasBeenMissed;

	private Vector3 savedRigidbodyVelocity;
	private Vector3 savedRigidbodyAngularVelocity;
	
	private BallManager ballManager;
	
	public GameObject ballShadow;
	private Quaternion ballShadowRot;

	void Update()
	{
		if(!inPause)
		{			
			updateBall();
			updateCounter();
			updateShadow();
			updateCloseToPost();
		}
	}

	private void updateShadow()
	{
		// Casts straight down onto the pitch layer. If nothing is hit within 15000 units,
		// groundHit stays zero and the shadow sits at height 0.01. Otherwise it sits 0.01 above
		// the hit point.
		Ray ray = new Ray(transform.position, -Vector3.up); 
		RaycastHit hit;
		hit = new RaycastHit();
		Vector3 groundHit = Vector3.zero;
		if(Physics.Raycast(ray, out hit, 15000f, GameConfig.pitchLayerMask))
		{
			groundHit = hit.point;	
		}
		
		ballShadow.transform.position = new Vector3(transform.position.x, groundHit.y + 0.01f, transform.position.z);
		// Reapplies the rotation captured in init every frame, so the shadow keeps that rotation
		// whatever the ball does.
		ballShadow.transform.rotation = ballShadowRot;
	}

	public void init(BallManager ballManager, Color trailColor, bool isGolden)
	{
		this.ballManager = ballManager;
		_isGolden = isGolden;
		
		trailRenderer = GetComponent<TrailRenderer>();
		// sharedMaterial is the material asset shared by every renderer using it, so this tint
		// also shows on any other ball with that material.
		trailRenderer.sharedMaterial.SetColor("_TintColor", trailColor);
		
		addListeners();
		
		ballShadowRot = ballShadow.transform.rotation;
	}
	
	private void updateBall()
	{
 		// The miss check runs only for a ball that is neither kicked nor already missed, and only
 		// while it has sideways velocity.
 		if(!hasBeenKicked && !hasBeenMissed)
		{
			if(rigidbody.velocity.x != 0)
			{
				// localX is the ball's sideways position in camera space; multiplied by the sign
				// of the x velocity, it grows as the ball moves toward the side it is heading. For
				// example, velocity.x of -3 gives direction -1, and localX of -1.6 gives 1.6,
				// above 1.5, so the ball is reported missed and removed one second later.
				float localX = Camera.main.transform.InverseTransformPoint(transform.position).x;
				float direction = Mathf.Sign(rigidbody.velocity.x);

				if(localX * direction > 1.5f)
				{
					hasBeenMissed = true;
					MessageBus.instance.dispatchBallMissed(this);
					hasToDestroy = true;
					destroyTimeCounter = 1f;
				}
			}
		}	
	}
	
	private void updateCloseToPost()
	{
		// Runs once, on the first frame the ball is beyond z 1 without having hit the woodwork or
		// gone in. The flag is set even when the absolute x is under 3.75, so such a ball never
		// gets a message. For example, x of -4.2 gives 4.2, inside 3.75 to 4.75, and queues a
		// close-to-post message; 5.1 queues a wide miss.
		if(transform.position.z > 1f && !hasCheckedIsClose && !hasHitPost && !wentInGoal)
		{
			hasCheckedIsClose = true;
			float x = Mathf.Abs(transform.position.x);
			
			if(x >= 3.75f && x <= 4.75f)
			{
				StartCoroutine(showMessage(MessageId.closeToPost, transform.position));
			}
			else if(x > 4.75f)
			{
				StartCoroutine(showMessage(MessageId.missedGoalPost, transform.position));
			}
		}
	}
	
	private void updateCounter()
	{
		if(hasToDestroy)
		{
			destroyTimeCounter -= Time.deltaTime;
			
			if(destroyTimeCounter < 0f)
			{
				// The pause listener is removed before the manager destroys the object, so
				// MessageBus keeps no handler pointing at it.
				removeListeners();
				ballManager.destroyBall(this);
			}
		}
	}

	private void addListeners()
	{
		MessageBus.instance.GamePaused += gamePaused;
	}

	private void removeListeners()
	{
		MessageBus.instance.GamePaused -= gamePaused;
	}

	/// <summary>
	/// Kicking turns off the miss check, shows a half-second trail and replaces any pending removal
	/// time with 2.5 seconds.
	/// </summary>
	public void shoot()
	{
		AudioManager.instance.play(AudioIds.BallKick);
		hasBeenKicked = true;
		trailRenderer.time = 0.5f;
		hasToDestroy = true;
		destroyTimeCounter = 2.5f;
	}
	
	/// <summary>
	/// Velocity and spin are zeroed first, so the pass does not add to earlier motion. The spin is
	/// about the vertical axis, at a quarter of power, with its sign taken from force.x.
	/// </summary>
	public void pass(Vector3 force, float power)
	{
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		
		rigidbody.AddForce(force * power, ForceMode.Impulse);
		
		float direction = Mathf.Sign(force.x);
		rigidbody.AddTorque(Vector3.up * power *  direction * 0.25f , ForceMode.Impulse);

		AudioManager.instance.play(AudioIds.BallPass);
	}
	
	public void updateCurve(Vector3 curveForce)
	{
		// Curve applies only while the ball has not touched anything since the kick, hit a
		// defender or been saved. Each call adds half of curveForce as an impulse and a small spin
		// change whose sign follows curveForce.x.
		if(!hasCollided && !_didHitDefender && !isSaved)
		{
			float direction = Mathf.Sign(curveForce.x);
			
			rigidbody.AddForce(curveForce * 0.5f, ForceMode.Impulse);
			rigidbody.AddTorque(Vector3.up * 0.015f * direction , ForceMode.VelocityChange);
		}
	}
	
	public void addForceAndTorque(Vector3 force, Vector3 torque, float power)
	{
		// Like pass, this clears existing motion before applying the new impulse. The torque is
		// negated and scaled to 0.025 of power.
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		
		rigidbody.AddForce(force * power, ForceMode.Impulse);
		rigidbody.AddTorque(-torque * power * 0.025f, ForceMode.Impulse);
	}
	
	public void overCrossbar()
	{
		_wentOverCrossbar = true;
	}
	
	public void hitDefender()
	{
		_didHitDefender = true;
		MessageBus.instance.dispatchBallHitDefender(this);
		StartCoroutine(stopTrail());
	}
	
	public void saved()
	{
		isSaved = true;
		StartCoroutine(stopTrail());
	}

	private void gamePaused(bool isPause)
	{
		inPause = isPause;
		
		// Velocities are stored before every axis is frozen; unpausing writes them back and clears
		// all constraints.
		if(isPause)
		{
			savedRigidbodyVelocity = rigidbody.velocity;
			savedRigidbodyAngularVelocity = rigidbody.angularVelocity;
			
			transform.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
		else
		{
			rigidbody.velocity = savedRigidbodyVelocity;
			rigidbody.angularVelocity = savedRigidbodyAngularVelocity;
			
			transform.rigidbody.constraints = RigidbodyConstraints.None;
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		// Only collisions after the kick set hasCollided, so bounces during the pass leave curve
		// enabled.
		if(hasBeenKicked)
		{
			hasCollided = true;
		}
		
		if(collision.collider.CompareTag(TagNames.Pitch))
		{
			if(collision.relativeVelocity.y > 0)
			{
				// Bounce volume follows the upward relative speed, so 6 gives 0.6.
				AudioManager.instance.play(AudioIds.BallBounce, collision.relativeVelocity.y * 0.1f);
			}
		}
		else if(collision.collider.CompareTag(TagNames.Post))
		{
			// Setting hasHitPost also stops updateCloseToPost from queuing its own message.
			hasHitPost = true;
			AudioManager.instance.play(AudioIds.BallHitPost);
			AudioManager.instance.play(AudioIds.CrowdNearMiss);
			MessageBus.instance.dispatchBallHitPost(this);
			StartCoroutine(stopTrail());
			StartCoroutine(showMessage(MessageId.hitGoalPost, transform.position));
		}
		else if(collision.collider.CompareTag(TagNames.CrossBar))
		{
			hasHitPost = true;
			AudioManager.instance.play(AudioIds.BallHitPost);
			AudioManager.instance.play(AudioIds.CrowdNearMiss);
			MessageBus.instance.dispatchBallHitPost(this);
			StartCoroutine(stopTrail());
			StartCoroutine(showMessage(MessageId.hitGoalCrossBar, transform.position));
		}
		else if(collision.collider.CompareTag(TagNames.Goal))
		{
			AudioManager.instance.play(AudioIds.BallHitNet);
			// The net keeps 20 percent of the speed and the stadium 10 percent.
			rigidbody.velocity *= 0.2f;
			StartCoroutine(stopTrail());
		}
		else if(collision.collider.CompareTag(TagNames.Stadium))
		{
			rigidbody.velocity *= 0.1f;
			StartCoroutine(stopTrail());
		}
	}

	void OnTriggerEnter(Collider other)
	{
	    // _wentInGoal makes the goal event fire at most once per ball.
	    if(!_wentInGoal)
		{
			if(other.CompareTag(TagNames.Goal))
			{
				MessageBus.instance.dispatchBallInGoal(this);
				_wentInGoal = true;
				StartCoroutine(stopTrail());
			}
		}
	}
	
	private IEnumerator stopTrail()
	{
		// Shrinks the trail lifetime from its current value by each frame's delta until it reaches
		// zero, so the trail fades rather than vanishing at once.
		float trailTime = trailRenderer.time;
		while(trailTime > 0f)
		{
			trailTime -= Time.deltaTime;
			trailRenderer.time = trailTime;
			yield return new WaitForSeconds(Time.deltaTime);
		}
	}
	
	private bool hasCheckedIsClose;
	private bool hasHitPost;
	/// <summary>
	/// hasShownMessage limits each ball to one woodwork or near-miss message.
	/// </summary>
	private bool hasShownMessage;

	private IEnumerator showMessage(MessageId id, Vector3 position)
	{
		// Waits 0.25 seconds before reporting, so a ball that goes in during that time reports
		// nothing. The position reported is the one captured when the coroutine started.
		yield return new WaitForSeconds(0.25f);
		if(!_wentInGoal && !hasShownMessage)
		{
			hasShownMessage = true;
			switch(id)
			{
			case MessageId.hitGoalPost:
				MessageBus.instance.dispatchBallHitGoalPost(position);
				break;
			case MessageId.hitGoalCrossBar:
				MessageBus.instance.dispatchBallHitGoalCrossBar(position);
				break;
			case MessageId.closeToPost:
				MessageBus.instance.dispatchBallCloseToPost(position);
				break;
			case MessageId.missedGoalPost:
				MessageBus.instance.dispatchBallMissedGoalPost(position);
				break;
			}
		}
	}

	private enum MessageId
	{
		hitGoalPost,
		hitGoalCrossBar,
		closeToPost,
		missedGoalPost
	}
}
