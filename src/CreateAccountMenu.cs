using System.Collections;
using UnityEngine;

/// <summary>
/// Handles the create account UI.
/// </summary>
public class CreateAccountMenu : Menu
{
    /// <summary>
    /// The main view.
    /// </summary>
    public GameObject hidden;

    /// <summary>
    /// The loading view.
    /// </summary>
    public GameObject loading;

    /// <summary>
    /// The create account title.
    /// </summary>
    public TextMesh createAccountTitle;

    /// <summary>
    /// The email clickable area.
    /// </summary>
    public Clickable emailArea;

    /// <summary>
    /// The password clickable area.
    /// </summary>
    public Clickable passwordArea;

    /// <summary>
    /// The email field.
    /// </summary>
    public TextMesh emailField;

    /// <summary>
    /// The password field.
    /// </summary>
    public TextMesh passwordField;

    /// <summary>
    /// The create account button.
    /// </summary>
    public Button createAccountButton;

    /// <summary>
    /// The login handler.
    /// </summary>
    private GarteNoLogin garteNoLoginHandler;

    /// <summary>
    /// The warning overlay.
    /// </summary>
    private WarningOkOverlay warningOverlay;

    /// <summary>
    /// The input keyboard.
    /// </summary>
    private TouchScreenKeyboard keyboard;

    /// <summary>
    /// Whether is email keyboard or not.
    /// </summary>
    private bool isEmailKeyboard;

    /// <summary>
    /// Whether is password keyboard or not.
    /// </summary>
    private bool isPasswordKeyboard;

    /// <summary>
    /// Whether has email been clicked or not.
    /// </summary>
    private bool hasEmailBeenClicked;

    /// <summary>
    /// Whether has password been clicked or not.
    /// </summary>
    private bool hasPasswordBeenClicked;

    /// <summary>
    /// The password.
    /// </summary>
    private string password;

    /// <summary>
    /// Whether this is an add account call.
    /// </summary>
    private bool addAccount;

    /// <summary>
    /// The create account box.
    /// </summary>
    public Transform createAccountBox;

    /// <summary>
    /// The email box.
    /// </summary>
    public Transform emailBox;

    /// <summary>
    /// The password box.
    /// </summary>
    public Transform passwordBox;

    /// <summary>
    /// The create account box position.
    /// </summary>
    private Vector3 createAccountBoxPos;

    /// <summary>
    /// The email box position.
    /// </summary>
    private Vector3 emailPos;

    /// <summary>
    /// The password box position.
    /// </summary>
    private Vector3 passwordPos;

    /// <summary>
    /// The create account button position.
    /// </summary>
    private Vector3 createAccountPos;

    /// <summary>
    /// Back button position.
    /// </summary>
    private Vector3 backPos;


    /// <summary>
    /// Initialize this instance.
    /// </summary>
    /// <param name="addAccount">If set to <c>true</c> add account.</param>
    public void init(bool addAccount)
    {
        // Both the login flag and the field prompts are set before any handler is attached, so a
        // click can never read a stale mode or placeholder.
        base.init();
        this.addAccount = addAccount;
        createAccountTitle.text = StringsStore.retrieve("stickCreateAccount");
        emailField.text = StringsStore.retrieve("stickEmail");
        passwordField.text = StringsStore.retrieve("stickPassword");

        emailArea.click += emailAreaClick;
        passwordArea.click += passwordAreaClick;
        createAccountButton.setText(StringsStore.retrieve("stickCreateAccount"));
        createAccountButton.click += createAccountButtonClicked;
        // Handlers are added with +=, so calling init twice on the same instance makes each click
        // fire its handler twice.
        this.backButton.click += this.backButtonClicked;
        
        hidden.SetActive(true);
        loading.SetActive(false);

        // The resting positions are captured here, before tweenIn shifts the boxes off screen;
        // tweenIn reads them as its targets, so init must run first.
        createAccountBoxPos = createAccountBox.position;
        emailPos = emailBox.position;
        passwordPos = passwordBox.position;
        createAccountPos = createAccountButton.transform.position;
        backPos = backButton.transform.position;
    }

    /// <summary>
    /// Tweens themenu in.
    /// </summary>
    /// <returns>The in.</returns>
    public override IEnumerator tweenIn()
    {
        App.instance.hideBanner();

        tweening = true;

        // Every element is moved off screen on X only before the flow starts, so the tween slides
        // it back in from that side.
        createAccountBox.position = TweenHelper.getTargetPosition(createAccountBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
        emailBox.position = TweenHelper.getTargetPosition(emailBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        passwordBox.position = TweenHelper.getTargetPosition(passwordBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        createAccountButton.transform.position = TweenHelper.getTargetPosition(createAccountButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        backButton.transform.position = TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);

        GoTweenFlow flow = new GoTweenFlow();
        // The 0.05 s offsets stagger the slide-in: title box at 0, back button at 0.05, then
        // email, password and the button up to 0.2.
        flow.insert(0f, createPosTween(createAccountBox, createAccountBoxPos));
        flow.insert(0.05f, createPosTween(backButton.transform, backPos));
        flow.insert(0.1f, createPosTween(emailBox, emailPos));
        flow.insert(0.15f, createPosTween(passwordBox, passwordPos));
        flow.insert(0.2f, createPosTween(createAccountButton.transform, createAccountPos));
        flow.play();
        // The coroutine waits here until every tween in the flow is done, so the tweening flag
        // stays true for the whole animation.
        while (flow.state != GoTweenState.Complete)
        {
            yield return null;
        }
        flow.destroy();

        tweening = false;
    }

    /// <summary>
    /// Tweens the menu out.
    /// </summary>
    /// <returns>The out.</returns>
    public override IEnumerator tweenOut()
    {
        tweening = true;

        GoTweenFlow flow = new GoTweenFlow();
        // The order is the reverse of tweenIn: the button leaves first at 0.05 and the title box
        // last at 0.25.
        flow.insert(0.05f, createPosTween(createAccountButton.transform, TweenHelper.getTargetPosition(createAccountButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.1f, createPosTween(passwordBox, TweenHelper.getTargetPosition(passwordBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.15f, createPosTween(emailBox, TweenHelper.getTargetPosition(emailBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.2f, createPosTween(backButton.transform, TweenHelper.getTargetPosition(backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.25f, createPosTween(createAccountBox, TweenHelper.getTargetPosition(createAccountBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
        flow.play();
        while (flow.state != GoTweenState.Complete)
        {
            yield return null;
        }
        flow.destroy();

        tweening = false;
    }

    /// <summary>
    /// Copies the touch keyboard text into the fields.
    /// </summary>
    protected override void Update()
    {
        // The keyboard text is copied every frame while a keyboard exists; which field gets it
        // depends on the flag set by the last click.
        if (keyboard != null)
        {
            if (isEmailKeyboard)
            {
                emailField.text = keyboard.text;
            }
            else if (isPasswordKeyboard)
            {
                // The display shows only the formatted text, while the raw text is kept in
                // password for the registration call.
                passwordField.text = StickUtil.formatPassword(keyboard.text);
                password = keyboard.text;
            }
        }
        else
        {
            // With no keyboard open, both flags are cleared so a later keyboard cannot write into
            // the wrong field.
            isEmailKeyboard = false;
            isPasswordKeyboard = false;
        }
    }

    /// <summary>
    /// Raises the GU event.
    /// </summary>
    private void OnGUI()
    {
    }

    /// <summary>
    /// Handles the email area click event.
    /// </summary>
    private void emailAreaClick()
    {
        isEmailKeyboard = true;
        isPasswordKeyboard = false;
        // The prompt text is cleared only on the first tap, so later taps keep what the player has
        // typed.
        if (!hasEmailBeenClicked)
        {
            emailField.text = string.Empty;
            hasEmailBeenClicked = true;
        }
        keyboard = TouchScreenKeyboard.Open(emailField.text, TouchScreenKeyboardType.EmailAddress, false, false, false);
    }

    /// <summary>
    /// Handles the password area click event.
    /// </summary>
    private void passwordAreaClick()
    {
        isEmailKeyboard = false;
        isPasswordKeyboard = true;
        if (!hasPasswordBeenClicked)
        {
            passwordField.text = string.Empty;
            hasPasswordBeenClicked = true;
        }
        // The last argument opens the keyboard in secure mode, so the platform hides the typed
        // characters.
        keyboard = TouchScreenKeyboard.Open(passwordField.text, TouchScreenKeyboardType.Default, false, false, true);
    }

    /// <summary>
    /// Handles the create account button click event.
    /// </summary>
    private void createAccountButtonClicked()
    {
        // Any open keyboard is closed first so it stops sending text while the request is in
        // flight.
        if (keyboard != null && TouchScreenKeyboard.visible)
        {
            keyboard.active = false;
        }
        garteNoLoginHandler = new GarteNoLogin();
        garteNoLoginHandler.sendRegistrationComplete += onSendRegistrationComplete;
        garteNoLoginHandler.sendRegistrationFailed += onSendRegistrationFailed;
        // When adding an account, the stored player id is sent; otherwise 0 is sent.
        if (addAccount)
        {
            int id = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
            garteNoLoginHandler.sendRegistration(emailField.text, password, id);
        }
        else
        {
            garteNoLoginHandler.sendRegistration(emailField.text, password, 0);
        }
        // The form is hidden and the loading view shown until one of the two registration
        // callbacks runs.
        hidden.SetActive(false);
        loading.SetActive(true);
    }

    /// <summary>
    /// Handles the back button clicked.
    /// </summary>
    private void backButtonClicked()
    {
        if (keyboard != null && TouchScreenKeyboard.visible)
        {
            keyboard.active = false;
        }
        App.instance.tweenBack();
    }

    /// <summary>
    /// Raises the send registration complete event.
    /// </summary>
    /// <param name="userData">User data.</param>
    private void onSendRegistrationComplete(UserData userData)
    {
        hidden.SetActive(true);
        loading.SetActive(false);
        // Handlers are detached and the handler dropped so a later request starts with a fresh
        // instance.
        garteNoLoginHandler.sendRegistrationComplete -= onSendRegistrationComplete;
        garteNoLoginHandler.sendRegistrationFailed -= onSendRegistrationFailed;
        garteNoLoginHandler = null;
        // Stored progress is wiped only for a new login; when adding an account, the current
        // progress is kept and then overwritten.
        if (!addAccount)
        {
            ProgressStore.ClearPlayerProgressForCleanLogin();
        }
        ProgressStore.StorePlayerProgress(userData);
        App.instance.loginDone();
    }

    /// <summary>
    /// Raises the send registration failed event.
    /// </summary>
    /// <param name="error">Error message.</param>
    private void onSendRegistrationFailed(string error)
    {
        hidden.SetActive(true);
        loading.SetActive(false);
        // The menu is turned off while the warning is shown and turned back on when OK is pressed.
        setActive(false);

        garteNoLoginHandler.sendRegistrationComplete -= onSendRegistrationComplete;
        garteNoLoginHandler.sendRegistrationFailed -= onSendRegistrationFailed;
        garteNoLoginHandler = null;

        // The error is used as a string key; if no string is found for it, the raw error text is
        // shown instead.
        string msg = StringsStore.retrieve(error);
        if (msg == string.Empty)
        {
            msg = error;
        }

        warningOverlay = MenuManager.instance.instantiateWarningOkOverlay();
        warningOverlay.init(msg);
        warningOverlay.onOkButtonClicked += warningOverlayOkButtonClick;
    }

    /// <summary>
    /// Handles the warning overlay ok button click event.
    /// </summary>
    private void warningOverlayOkButtonClick()
    {
        warningOverlay.onOkButtonClicked -= warningOverlayOkButtonClick;
        Object.Destroy(warningOverlay.gameObject);
        setActive(true);
    }
}
