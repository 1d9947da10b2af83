/*
 * Splash overlay that shows the shared disclaimer text and plays a logo animation. Each fade goes
 * through the inherited renderers list, which is refilled before every fade. Update keeps the
 * text's alpha in step with CurrentAlpha. When the logo animation ends, it hides the logo and fade
 * objects and invokes onAnimationEnded if set.
 */
using System;
using UnityEngine;

public class SplashTransitionOverlay : TransitionOverlayBase 
{
	public Action onAnimationEnded;

	public CCText messageText;
	public static string disclaimerText;

	public AnimationHandler logoAnimation;

	public GameObject background;
	public GameObject fade;
	
	public override void init()
	{
		base.init();
	}
	
	public void Start()
	{
		Transform messageTextTransform = messageText.transform;
		// disclaimerText is static and set by SplashMenu.Start, so it must be assigned before this
		// Start runs or the text is empty.
		messageText.Text = disclaimerText;
		messageTextTransform.position = new Vector3(messageTextTransform.position.x, Dimensions.bottom, messageTextTransform.position.z); 
	}

	public override void fadeOut()
	{
		// fadeOut fades the background, fade and logo together, whereas playAnimation fades only
		// the background while the logo plays.
		renderers = new SpriteRenderer[3];
		renderers[0] = background.GetComponent<SpriteRenderer>();
		renderers[1] = fade.GetComponent<SpriteRenderer>();
		renderers[2] = logoAnimation.GetComponent<SpriteRenderer>();

		base.fadeOut();
	}

	public void playAnimation()
	{
		renderers = new SpriteRenderer[1];
		renderers[0] = background.GetComponent<SpriteRenderer>();
		
		base.fadeOut();
		
		logoAnimation.animationEnd += animationEnded;
		
        logoAnimation.playAnimation("IxroBexLogo_Anim");
	}
	
	protected override void Update()
	{
		base.Update();
		
		Color messageTextColor = messageText.Color;
		
		// Only the alpha changes; the text keeps its RGB.
		messageText.Color = new Color(messageTextColor.r, messageTextColor.g, messageTextColor.b, CurrentAlpha);
	}

	private void animationEnded(string animationName)
	{
		// The handler unsubscribes first, so a repeated end event does not run this again.
		logoAnimation.animationEnd -= animationEnded;

		logoAnimation.gameObject.SetActive(false);
		fade.SetActive(false);
		
		if(onAnimationEnded != null)
		{
			onAnimationEnded();
		}
	}
}
