/*
 * Moves a transform in a straight line at constant speed, then removes itself. tweenPosition
 * creates a new GameObject to host the component, and init records the start position in world or
 * local space. Each Update sets the position to start plus the elapsed fraction of the distance.
 * At the end it snaps to the target, calls onComplete and destroys its host object. Update does
 * nothing until init has run.
 */
using System;
using UnityEngine;

public class LinearTween : MonoBehaviour 
{
	/// <summary>
	/// Can be assigned right after tweenPosition returns, because the first Update runs on a later
	/// frame.
	/// </summary>
	public Action onComplete;
	
	Transform tweeningTransform;
	Vector3 startPosition;
	Vector3 endPosition;
	Vector3 distanceToCover;
	float totalTime;
	bool isLocal;

	float timeCount;
	
	bool initialized;
	
	
	public void init(Transform tweeningTransform, Vector3 endPosition, float time, bool isLocal)
	{
		this.tweeningTransform = tweeningTransform;
		this.endPosition = endPosition;

		startPosition = isLocal? tweeningTransform.transform.localPosition : tweeningTransform.transform.position;
		distanceToCover = endPosition - startPosition;
		this.totalTime = time;
		this.isLocal = isLocal;
		initialized = true;
	}
	    
	void Update()
	{
		if (initialized)
		{
			timeCount += Time.deltaTime;
			// A time of zero or less finishes on the first frame, before the ratio division is
			// reached.
			if (timeCount >= totalTime)
			{
				if (isLocal) {
					tweeningTransform.localPosition = endPosition;
				} else {
					tweeningTransform.position = endPosition;
				}
				
				if (onComplete != null)
				{
               		onComplete();
				}
				
                   // Destroys the host "tween" object, not the transform that was moved.
                   Destroy(gameObject);
				return;
            }
			
			// With totalTime 0.35 and 0.1 s elapsed, the ratio is about 0.286, so the transform
			// sits about 28.6% of the way along.
			float ratio = timeCount / totalTime;
			
			Vector3 newPos = new Vector3(startPosition.x + distanceToCover.x * ratio, startPosition.y + distanceToCover.y * ratio, startPosition.z + distanceToCover.z * ratio);

			if (isLocal) {
				tweeningTransform.localPosition = newPos;
			} else {
				tweeningTransform.position = newPos;
			}
		}
	}
	
	public static LinearTween tweenPosition(Transform tweeningTransform, Vector3 endPosition, float time, bool isLocal)
	{
		LinearTween tween = new GameObject("tween").AddComponent<LinearTween>();
		
		tween.init(tweeningTransform, endPosition, time, isLocal);
		
		return tween;
	}
}
