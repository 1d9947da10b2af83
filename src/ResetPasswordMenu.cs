/*
 * Runs the password-reset screen, which takes an email address and sends a reset request. init
 * sets the texts and handlers and records positions for the tweenIn and tweenOut slides. Tapping
 * the email area opens the on-screen keyboard, and Update copies its text into the field each
 * frame. The reset button creates a GarteNoLogin request and swaps the form for a loading view. On
 * completion the form returns and the email-sent menu opens; on failure the menu hides behind a
 * warning overlay until OK is pressed.
 */
using UnityEngine;
using System.Collections;

public class ResetPasswordMenu : Menu 
{
	/// <summary>
	/// hidden holds the form shown while idle and loading is shown while a request is pending;
	/// every path toggles both together.
	/// </summary>
	public GameObject hidden;
	public GameObject loading;

	public TextMesh resetPasswordTitle;
	public Clickable emailArea;
	public TextMesh emailField;
	public Button resetPasswordButton;

	private GarteNoLogin garteNoLoginHandler;

	private WarningOkOverlay warningOverlay;

	private TouchScreenKeyboard keyboard;

	/// <summary>
	/// The first tap clears the placeholder text set in init; later taps keep what was typed.
	/// </summary>
	private bool hasUsernameBeenClicked = false;

	//overlay
	public Transform resetPasswordBox, emailBox;
	
	//button starting positions
	private Vector3 resetPasswordPos, emailPos, resetPos, backPos;

	public override void init ()
	{
		base.init ();

		resetPasswordTitle.text = StringsStore.retrieve ("stickReset1");
		emailField.text = StringsStore.retrieve ("stickUsername");
		resetPasswordButton.setText (StringsStore.retrieve ("stickReset1"));

		emailArea.click += emailAreaClick;
		resetPasswordButton.click += resetPasswordButtonClicked;
		backButton.click += backButtonClicked;

		hidden.SetActive (true);
		loading.SetActive (false);

		resetPasswordPos = resetPasswordBox.position;
		emailPos = emailBox.position;
		resetPos = resetPasswordButton.transform.position;
		backPos = backButton.transform.position;
	}
	
	public override IEnumerator tweenIn ()
	{
		App.instance.hideBanner ();

		//set start position
		tweening = true;
		
		resetPasswordBox.position = TweenHelper.getTargetPosition(resetPasswordBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		emailBox.position = TweenHelper.getTargetPosition(emailBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		resetPasswordButton.transform.position = TweenHelper.getTargetPosition(resetPasswordButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
		backButton.transform.position = TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
		GoTweenFlow flow = new GoTweenFlow ();
		
		// Staggered entry: title box at 0, back button at 0.05, email box at 0.1 and reset button
		// at 0.2.
		flow.insert (0, createPosTween (resetPasswordBox, resetPasswordPos));
		flow.insert (0.05f, createPosTween (backButton.transform, backPos));
		flow.insert (0.1f, createPosTween (emailBox, emailPos));
		flow.insert (0.2f, createPosTween (resetPasswordButton.transform, resetPos));
		flow.play ();
		while (flow.state != GoTweenState.Complete)
			yield return null;
		
		flow.destroy ();
		tweening = false;
	}
	
	public override IEnumerator tweenOut ()
	{
		tweening = true;
		GoTweenFlow flow = new GoTweenFlow ();

		
		flow.insert (0.05f, createPosTween (resetPasswordButton.transform, TweenHelper.getTargetPosition(resetPasswordButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert (0.15f, createPosTween (emailBox, TweenHelper.getTargetPosition(emailBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
		flow.insert (0.2f, createPosTween (backButton.transform, TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.insert (0.25f, createPosTween (resetPasswordBox, TweenHelper.getTargetPosition(resetPasswordBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
		flow.play ();
		
		while (flow.state != GoTweenState.Complete)
			yield return null;

		flow.destroy ();
		tweening = false;
		
	}

	//external overlays don't scale window so we'll need to manually take correct keyboard text here.
	protected override void Update ()
	{
		// The keyboard reference is kept after it closes, so the field keeps mirroring its last
		// text.
		if (keyboard != null)
		{
			emailField.text = keyboard.text;
		}
	}

	void OnGUI ()
	{
	}

	private void emailAreaClick ()
	{
		if (hasUsernameBeenClicked == false)
		{
			emailField.text = "";
			hasUsernameBeenClicked = true;
		}
		// Opens with the current field text so editing resumes; the three false flags turn off
		// autocorrection, multiline and secure entry.
		keyboard = TouchScreenKeyboard.Open (emailField.text, TouchScreenKeyboardType.Default, false, false, false);
	}

	private void resetPasswordButtonClicked ()
	{
		//close keyboard
		if ((keyboard != null) && (TouchScreenKeyboard.visible == true))
		{
			keyboard.active = false;
		}

		// If the keyboard still reports visible right after being closed, this tap sends nothing
		// and another tap is needed.
		if (!TouchScreenKeyboard.visible)
		{
			// A fresh handler per request; both result callbacks unsubscribe from it and drop it.
			garteNoLoginHandler = new GarteNoLogin ();
			garteNoLoginHandler.resetPasswordComplete += onResetPasswordComplete;
			garteNoLoginHandler.resetPasswordFailed += onResetPasswordFailed;

			// Sends the field exactly as shown, which is still the placeholder if the email area
			// was never tapped.
			garteNoLoginHandler.sendResetPassword (emailField.text);

			hidden.SetActive (false);
			loading.SetActive (true);
		}
	}

	private void backButtonClicked ()
	{
		if ((keyboard != null) && (TouchScreenKeyboard.visible == true))
		{
			keyboard.active = false;
		}

		App.instance.tweenBack ();
	}


	private void onResetPasswordComplete ()
	{
		hidden.SetActive (true);
		loading.SetActive (false);

		garteNoLoginHandler.resetPasswordComplete -= onResetPasswordComplete;
		garteNoLoginHandler.resetPasswordFailed -= onResetPasswordFailed;
		garteNoLoginHandler = null;

		App.instance.showEmailSentMenu ();
	}
	
	private void onResetPasswordFailed (string error)
	{
		hidden.SetActive (true);
		loading.SetActive (false);

		// Hides the menu while the warning overlay is up; warningOverlayOkButtonClick reactivates
		// it.
		setActive (false);

		garteNoLoginHandler.resetPasswordComplete -= onResetPasswordComplete;
		garteNoLoginHandler.resetPasswordFailed -= onResetPasswordFailed;
		garteNoLoginHandler = null;

		// The error is tried as a string key first; when the lookup yields an empty string the raw
		// error text is shown instead.
		string errorString = StringsStore.retrieve (error);
		if (errorString == string.Empty)
		{
			errorString = error;
		}
		warningOverlay = MenuManager.instance.instantiateWarningOkOverlay ();
		warningOverlay.init (errorString);
		warningOverlay.onOkButtonClicked += warningOverlayOkButtonClick;
	}

	private void warningOverlayOkButtonClick ()
	{
		// Unsubscribed before the overlay is destroyed so the handler does not outlive it.
		warningOverlay.onOkButtonClicked -= warningOverlayOkButtonClick;

		Destroy (warningOverlay.gameObject);
		
		setActive (true);
	}
}
