/*
 * Pop-up label for misses. init caches components and hides the object, and must run before
 * startAnimation. startAnimation shows the label at a position with new text, plays its clip and
 * listens for the clip's end. On that end it stops listening and hides again.
 */
using UnityEngine;

public class MissedTitle : MonoBehaviour
{
	GameObject _gameObject;
	Transform _transform;
	Animation _animation;
	AnimationHandler animationHandler;
    CCText title;

	public void init()
	{
		_gameObject = gameObject;
		_transform = transform;
		_animation = animation;
		
		animationHandler = GetComponent<AnimationHandler>();
        title = GetComponentInChildren<CCText>();
		
		_gameObject.SetActive(false);
	}
	
	public void hide()
	{
		_gameObject.SetActive(false);
	}
	
	public void startAnimation(Vector2 screenPosition, string text)
	{
		_gameObject.SetActive(true);
		// Subscribes on every start and unsubscribes in onAnimationEnd, so each completed play
		// leaves no handler behind.
		animationHandler.animationEnd += onAnimationEnd;
        title.Text = text;

		// The screen position is used directly as a world position with z forced to 0.
		_transform.position = new Vector3(screenPosition.x, screenPosition.y, 0f);
		
		_animation.Play("MissedTitle_Anim");
	}
	
	void onAnimationEnd(string animationName)
	{
		animationHandler.animationEnd -= onAnimationEnd;
		_gameObject.SetActive(false);
	} 
}
