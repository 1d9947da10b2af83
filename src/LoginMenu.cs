/*
 * Runs a sign-in screen with a choice of login providers. init fills in the localized texts, wires
 * the click handlers, lays out the provider buttons for the billing platform, removes the back or
 * anonymous button on request and records every element's resting position. tweenIn and tweenOut
 * slide elements between the screen edges and those positions, and set the shared tweening flag
 * that the benefits-box coroutines wait on. Each provider handler leaves
 * loginHandler.loginComplete with one subscriber before starting its sign-in. Anonymous sign-in
 * takes two steps: the first click swaps the buttons for the benefits warning, and its confirm
 * button then signs in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//menu that sends info off to log the user in
//this can do facebook, gamecenter, google plus, or anonymous logins, as well as create garteno accounts
public class LoginMenu : Menu 
{
	public LoginHandler loginHandler;

	//titles
	public TextMesh signInTitle, signInAgainTitle, continueTitle; //titles of states - sign in, sign in again, continue

	//info text - used for anonymous warning
	public CCText benefitsText, benefitsTitle;

	//sign in buttons
	public Button garteNoButton, gameCenterButton, googlePlusButton, facebookButton;

	//transform boundaries with which to move buttons in and out
	public Transform signInBox, benefitsBox;

	//anonymous login confirm
	public Button anonymousConfirm, signInAgain;

	//button starting positions
	private Vector3 garteNoPos, gameCenterPos, googlePlusPos, facebookPos, signInPos, backPos, benefitsPos;

	//signin anonymously button
	public Button signInAnonymousButton;

	//user image to be set if social logged in
	public Material userImageMaterial;

	private bool addAccount;

	//init ui - button specific
	public void init (bool disableBack, bool disableAnonymous, bool addAccount)
	{
		init ();

		signInTitle.text = signInAgainTitle.text = StringsStore.retrieve ("signIn");
		continueTitle.text = StringsStore.retrieve ("continue");
		signInAnonymousButton.setText(StringsStore.retrieve("signInAnonymously"));

		benefitsText.Text = StringsStore.retrieve ("signInBenefits");
		benefitsTitle.Text = StringsStore.retrieve ("signInBenefitsTitle");

		this.addAccount = addAccount;

		// These two buttons sit inside the benefits box and are reachable only after
		// signInAnonymousButtonClicked has slid that box in.
		anonymousConfirm.click += signInAnonymously;
		signInAgain.click += trySignInAgain;

		//activate relevant buttons
		garteNoButton.click += garteNoButtonClicked;
		facebookButton.click += facebookButtonClicked;

		// Runs before the positions are captured below, so the x values set here become the
		// resting spots that tweenIn returns the buttons to; on other platforms the scene layout
		// is kept.
		if (Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.GooglePlay)
		{
			initButtonsGooglePlay();
		}
		else if (Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.AmazonAppstore)
		{
			initButtonsAmazonAppstore();
		}

		//destroy back button if we dont need it (app starts with Sign in with Facebook button)
		if (disableBack)
		{
			// Unity treats a destroyed object as null, which the backButton != null checks in
			// tweenIn and tweenOut depend on.
			Destroy(backButton.gameObject);
		}
		else
		{
			backButton.click += backButtonClicked;
		}

		if (disableAnonymous)
		{
			Destroy(signInAnonymousButton.gameObject);
		}
		else
		{
			signInAnonymousButton.click += signInAnonymousButtonClicked;
		}

		loginHandler.init (addAccount, false);

		//store starting positions, move benefits box off screen to left
		garteNoPos = garteNoButton.transform.position;
		gameCenterPos = gameCenterButton.transform.position;
		googlePlusPos = googlePlusButton.transform.position;
		facebookPos = facebookButton.transform.position;
		signInPos = signInBox.transform.position;
		backPos = backButton.transform.position;
		benefitsPos = benefitsBox.transform.position;

		// Its resting position is already saved in benefitsPos, so the box can wait off screen
		// until tweenBenefitsIn brings it back.
		benefitsBox.transform.position = TweenHelper.getTargetPosition(benefitsBox.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
	}

	/// <summary>
	/// tweenIn and tweenOut call this with false for the length of each slide and with true once
	/// the flow completes.
	/// </summary>
	public override void setButtonsEnabled (bool isEnabled)
	{
		base.setButtonsEnabled (isEnabled);

		garteNoButton.setEnabled (isEnabled);
		gameCenterButton.setEnabled (isEnabled);
		googlePlusButton.setEnabled (isEnabled);
		facebookButton.setEnabled (isEnabled);
		// Destroyed in init when there is no anonymous option.
		if (signInAnonymousButton != null)
			signInAnonymousButton.setEnabled (isEnabled);
	}
	
	/// <summary>
	/// Each element first jumps to an off-screen x (buttons to the right, sign-in box and back
	/// button to the left), then tweens to its stored position in a 0.05 s stagger: box at 0,
	/// garteNo at 0.05 and so on up to back at 0.25. The coroutine polls once per frame until the
	/// flow is complete.
	/// </summary>
	public override IEnumerator tweenIn ()
	{
		App.instance.hideBanner ();

		setButtonsEnabled (false);

		//set start position
		tweening = true;

		// JUST_X changes only x, so y and z keep the values recorded in init.
		garteNoButton.transform.position = TweenHelper.getTargetPosition(garteNoButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		gameCenterButton.transform.position = TweenHelper.getTargetPosition(gameCenterButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		googlePlusButton.transform.position = TweenHelper.getTargetPosition(googlePlusButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		facebookButton.transform.position = TweenHelper.getTargetPosition(facebookButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		signInBox.transform.position = TweenHelper.getTargetPosition(signInBox.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		if (backButton != null)
		{
			backButton.transform.position = TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		}
		GoTweenFlow flow = new GoTweenFlow ();
		
		flow.insert (0, createPosTween (signInBox.transform, signInPos));
		flow.insert (0.05f, createPosTween (garteNoButton.transform, garteNoPos));
		flow.insert (0.1f, createPosTween (gameCenterButton.transform, gameCenterPos));
		flow.insert (0.15f, createPosTween (googlePlusButton.transform, googlePlusPos));
		flow.insert (0.2f, createPosTween (facebookButton.transform, facebookPos));
		if (backButton != null)
		{
			flow.insert (0.25f, createPosTween (backButton.transform, backPos));
		}
		flow.play ();
		while (flow.state != GoTweenState.Complete)
			yield return null;
		
		flow.destroy ();
		tweening = false;

		setButtonsEnabled (true);
	}


	private IEnumerator tweenBenefitsIn()
	{
		// Keeps the box still until the main slide ends. In signInAnonymousButtonClicked, tweenOut
		// starts first and sets tweening in the same frame, so this loop waits until the buttons
		// are off screen.
		while (tweening == true)
			yield return null;

		// Snaps back to the left edge before sliding, so the slide starts from off screen wherever
		// the box was left.
		benefitsBox.transform.position = TweenHelper.getTargetPosition(benefitsBox.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		GoTweenFlow flow = new GoTweenFlow ();
		
		flow.insert (0, createPosTween (benefitsBox.transform, benefitsPos));
		flow.play ();
		while (flow.state != GoTweenState.Complete)
			yield return null;

		flow.destroy ();
	}

	private IEnumerator tweenBenefitsOut()
	{
		// When no slide is running, as in trySignInAgain where this starts before tweenIn sets the
		// flag, the box slides out at the same time as the buttons slide in.
		while (tweening == true)
			yield return null;

		GoTweenFlow flow = new GoTweenFlow ();
		
		flow.insert (0, createPosTween (benefitsBox.transform, TweenHelper.getTargetPosition(benefitsBox.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.play ();
		while (flow.state != GoTweenState.Complete)
			yield return null;
		
		flow.destroy ();
	}

	
	/// <summary>
	/// Order is reversed from tweenIn: back button at 0, then the provider buttons, then the
	/// sign-in box at 0.25, each moving from its current position to the edge it came from.
	/// </summary>
	public override IEnumerator tweenOut ()
	{
		setButtonsEnabled (false);

		tweening = true;
		GoTweenFlow flow = new GoTweenFlow ();


		if (backButton != null)
		{
			flow.insert (0f, createPosTween (backButton.transform, TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		}
		flow.insert (0.05f, createPosTween (facebookButton.transform, TweenHelper.getTargetPosition(facebookButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert (0.1f, createPosTween (googlePlusButton.transform, TweenHelper.getTargetPosition(googlePlusButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert (0.15f, createPosTween (gameCenterButton.transform, TweenHelper.getTargetPosition(gameCenterButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert (0.2f, createPosTween (garteNoButton.transform, TweenHelper.getTargetPosition(garteNoButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert (0.25f, createPosTween (signInBox, TweenHelper.getTargetPosition(signInBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.play ();
		
		while (flow.state != GoTweenState.Complete)
			yield return null;

		flow.destroy ();
		tweening = false;

		setButtonsEnabled (true);
	}
	
	//have to use ios plugin on ios, and unity plugin on android
	private void initButtonsIos ()
	{
		garteNoButton.transform.position = new Vector3 (-375, garteNoButton.transform.position.y, garteNoButton.transform.position.z);
		
		gameCenterButton.transform.position = new Vector3 (-125, gameCenterButton.transform.position.y, gameCenterButton.transform.position.z);
		googlePlusButton.transform.position = new Vector3 (125, googlePlusButton.transform.position.y, googlePlusButton.transform.position.z);
		facebookButton.transform.position = new Vector3 (375, facebookButton.transform.position.y, facebookButton.transform.position.z);
		
		gameCenterButton.gameObject.SetActive (true);
		googlePlusButton.gameObject.SetActive (true);
		
		gameCenterButton.click += gameCenterButtonClicked;
		googlePlusButton.click += googlePlusButtonClicked;
	}
	
	/// <summary>
	/// Lays out three buttons 300 units apart around x = 0 and hides the game center button; this
	/// is the only layout that init uses which adds the google plus click handler.
	/// </summary>
	private void initButtonsGooglePlay ()
	{
		garteNoButton.transform.position = new Vector3 (-300, garteNoButton.transform.position.y, garteNoButton.transform.position.z);
		googlePlusButton.transform.position = new Vector3 (0, googlePlusButton.transform.position.y, googlePlusButton.transform.position.z);
		facebookButton.transform.position = new Vector3 (300, facebookButton.transform.position.y, facebookButton.transform.position.z);
		
		gameCenterButton.gameObject.SetActive (false);
		googlePlusButton.gameObject.SetActive (true);
		
		googlePlusButton.click += googlePlusButtonClicked;
	}
	
	/// <summary>
	/// Only garteNo and facebook stay, at x = -125 and 125; the hidden buttons get no click
	/// handlers.
	/// </summary>
	private void initButtonsAmazonAppstore ()
	{
		garteNoButton.transform.position = new Vector3 (-125, garteNoButton.transform.position.y, garteNoButton.transform.position.z);
		facebookButton.transform.position = new Vector3 (125, facebookButton.transform.position.y, facebookButton.transform.position.z);
		
		gameCenterButton.gameObject.SetActive (false);
		googlePlusButton.gameObject.SetActive (false);
	}


	//called when login from unity plugin is complete
	void loginComplete (bool success)
	{
		// The photo texture is copied whether or not the login succeeded.
		if (loginHandler.photoTexture != null)
		{
			userImageMaterial.mainTexture = loginHandler.photoTexture;
		}

		// Unsubscribes itself, so each new attempt has to subscribe again, as every sign-in
		// handler does.
		loginHandler.loginComplete -= loginComplete;

		// On failure App is not told and the menu stays up, so another provider can be tried.
		if (success == true)
		{
			App.instance.loginDone();
		}
	}

	private void backButtonClicked ()
	{
		App.instance.tweenBack ();
	}

	private void garteNoButtonClicked ()
	{
		// The garteNo path goes through a separate sign-in menu and passes the addAccount flag
		// saved in init.
		StartCoroutine (App.instance.showSignInMenu (addAccount));
	}

	private void signInAnonymousButtonClicked ()
	{
		// Starts the warning rather than signing in; the actual login waits for anonymousConfirm.
		StartCoroutine (tweenOut ());
		StartCoroutine (tweenBenefitsIn ());
	}
	
	private void signInAnonymously ()
	{
		StartCoroutine (tweenBenefitsOut ());
		StartCoroutine (actuallyLoginAnonymously ());
	}

	private IEnumerator actuallyLoginAnonymously ()
	{
		// The box is deactivated only after this 0.4 s wait, while tweenBenefitsOut, started in
		// the same frame, is moving it.
		yield return new WaitForSeconds (0.4f);

		benefitsBox.gameObject.SetActive (false);

		// Clearing before adding leaves exactly one subscriber, so repeated clicks do not call
		// loginComplete more than once per result; this also drops any other subscriber.
		loginHandler.loginComplete = null;
		loginHandler.loginComplete += loginComplete;

		loginHandler.signInAnonymous ();
	}

	private void trySignInAgain ()
	{
		StartCoroutine (tweenBenefitsOut ());
		StartCoroutine (tweenIn ());
	}

	private void facebookButtonClicked ()
	{
		loginHandler.loginComplete = null;
		loginHandler.loginComplete += loginComplete;

		loginHandler.signInFacebook ();
	}

	private void gameCenterButtonClicked ()
	{
		loginHandler.loginComplete = null;
		loginHandler.loginComplete += loginComplete;
		
		loginHandler.signInGameCenter ();
	}
	
	private void googlePlusButtonClicked ()
	{
		loginHandler.loginComplete = null;
		loginHandler.loginComplete += loginComplete;

		loginHandler.signInGooglePlus ();
	}
}
