/*
 * Slides the cross-promotion overlay in from the right when it starts. Start runs the base setup
 * and then the tweenIn coroutine, which snaps the overlay off-screen, waits 0.2 seconds and tweens
 * it back to where it began.
 */
using System.Collections;
using UnityEngine;

public class CrossPromotionOverlay : Overlay
{
	public Button CloseButton;

	public TextMesh DownloadButtonLabel;

	public Button DownloadButton;

	public SpriteRenderer CreativeRenderer;

	protected override void Start()
	{
		base.Start();
		StartCoroutine(tweenIn());
	}

	public IEnumerator tweenIn()
	{
		// The position is captured before the overlay is moved, so it can serve as the tween's
		// destination.
		Vector3 startPos = transform.position;
		transform.position = TweenHelper.getTargetPosition(transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		yield return new WaitForSeconds(0.2f);
		var flow = new GoTweenFlow();
		flow.insert(0f, createPosTween(transform, startPos));
		flow.play();
		while (flow.state != GoTweenState.Complete)
		{
			yield return null;
		}
		// The flow is destroyed only after it reports Complete.
		flow.destroy();
	}
}
