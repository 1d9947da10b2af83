/*
 * Sign-in screen for a GarteNoLogin account. init sets texts, wires button and field handlers, and
 * records the resting position of each panel; tweenIn later pushes the panels off screen and
 * animates them back to those recorded positions. Update copies the on-screen keyboard's text into
 * the username or password field each frame. The sign-in button starts a GarteNoLogin request
 * whose three events lead to storing the returned progress, a conflict overlay offering to switch
 * to the other account, or a warning overlay. addAccount decides whether the current player id is
 * sent with the login and whether local progress is wiped first.
 */
using System;
using System.Collections;
using UnityEngine;

public class SignInMenu : Menu
{
    /// <summary>
    /// Holds the visible form; it is turned off while a request runs and back on when the request
    /// or overlay finishes.
    /// </summary>
    public GameObject hidden;
    public GameObject loading;
    public TextMesh signInTitle;
    public Clickable emailArea;
    public Clickable passwordArea;
    public TextMesh emailField;
    public TextMesh passwordField;
    public ConflictOverlay conflictOverlay;
    /// <summary>
    /// Created per sign-in attempt; it is kept after a conflict because signInToConflict reuses it
    /// to fetch the other profile.
    /// </summary>
    private GarteNoLogin garteNoLoginHandler;
    private WarningOkOverlay warningOverlay;
    /// <summary>
    /// While non-null, Update mirrors this keyboard's text into the field chosen by the two flags
    /// below.
    /// </summary>
    private TouchScreenKeyboard keyboard;
    private bool isUsernameKeyboard;
    private bool isPasswordKeyboard;
    /// <summary>
    /// The first click on each field clears its placeholder text; later clicks keep what was typed.
    /// </summary>
    private bool hasUsernameBeenClicked;
    private bool hasPasswordBeenClicked;
    /// <summary>
    /// Raw password text; passwordField only shows the result of StickUtil.formatPassword, so login
    /// reads this field instead.
    /// </summary>
    private string password;
    /// <summary>
    /// When true, the login sends the stored player id and local progress is kept on success.
    /// </summary>
    private bool addAccount;
    /// <summary>
    /// Account returned by a login conflict, kept until the player accepts or declines switching to
    /// it.
    /// </summary>
    private UserData conflictUser;
    public Transform signInBox;
    public Transform usernameBox;
    public Transform passwordBox;
    public Transform bottomBar;
    /// <summary>
    /// Resting positions recorded in init; tweenIn animates back to them, so init must run before
    /// tweenIn.
    /// </summary>
    private Vector3 signInBoxPos;
    private Vector3 usernamePos;
    private Vector3 passwordPos;
    private Vector3 signInPos;
    private Vector3 bottomBarPos;
    private Vector3 backPos;
    public Button signInButton;
    public Button createAccountButton;
    public Button forgotPasswordButton;

    public void init(bool addAccount)
    {
        base.init();

        this.addAccount = addAccount;

        this.signInTitle.text = StringsStore.retrieve(StringIds.signIn);
        this.emailField.text = StringsStore.retrieve(StringIds.stickUsername);
        this.passwordField.text = StringsStore.retrieve(StringIds.stickPassword);
        this.emailArea.click += this.usernameAreaClick;
        this.passwordArea.click += this.passwordAreaClick;
        this.signInButton.setText(StringsStore.retrieve(StringIds.signIn));
        this.forgotPasswordButton.setText(StringsStore.retrieve(StringIds.stickForgotPassword));
        this.createAccountButton.setText(StringsStore.retrieve(StringIds.stickCreateAccount));
        this.signInButton.click += this.signInButtonClicked;
        this.createAccountButton.click += this.createAccountButtonClicked;
        this.forgotPasswordButton.click += this.forgotPasswordButtonClicked;
        this.backButton.click += this.backButtonClicked;

        this.hidden.SetActive(true);
        this.loading.SetActive(false);

        this.conflictOverlay.hide();

        // Captured before any tween runs, while the panels sit at their laid-out positions.
        this.signInBoxPos = this.signInBox.position;
        this.usernamePos = this.usernameBox.position;
        this.passwordPos = this.passwordBox.position;
        this.signInPos = this.signInButton.transform.position;
        this.bottomBarPos = this.bottomBar.position;
        this.backPos = this.backButton.transform.position;
    }

    /// <summary>
    /// Moves every panel to its off-screen edge at once, then slides them back with a 0.05 second
    /// stagger, for example the sign-in button starts 0.2 seconds after the box.
    /// </summary>
    public override IEnumerator tweenIn()
    {
        App.instance.hideBanner();

        this.tweening = true;

        // JUST_X keeps y and z and replaces only x with the edge value; the bottom bar uses
        // JUST_Y.
        this.signInBox.position = TweenHelper.getTargetPosition(this.signInBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
        this.usernameBox.position = TweenHelper.getTargetPosition(this.usernameBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        this.passwordBox.position = TweenHelper.getTargetPosition(this.passwordBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        this.signInButton.transform.position = TweenHelper.getTargetPosition(this.signInButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X);
        this.backButton.transform.position = TweenHelper.getTargetPosition(this.backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);
        this.bottomBar.position = TweenHelper.getTargetPosition(this.bottomBar.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y);

        GoTweenFlow flow = new GoTweenFlow();
        flow.insert(0.0f, createPosTween(this.signInBox, this.signInBoxPos));
        flow.insert(0.05f, createPosTween(this.backButton.transform, this.backPos));
        flow.insert(0.1f, createPosTween(this.usernameBox, this.usernamePos));
        flow.insert(0.15f, createPosTween(this.passwordBox, this.passwordPos));
        flow.insert(0.2f, createPosTween(this.signInButton.transform, this.signInPos));
        flow.insert(0.25f, createPosTween(this.bottomBar, this.bottomBarPos));
        flow.play();
        // Polled once per frame; tweening stays true until the whole flow is complete.
        while (flow.state != GoTweenState.Complete)
            yield return null;

        flow.destroy();

        this.tweening = false;
    }

    /// <summary>
    /// Slides the panels out in the reverse order of tweenIn, starting from their current
    /// positions.
    /// </summary>
    public override IEnumerator tweenOut()
    {
        this.tweening = true;

        GoTweenFlow flow = new GoTweenFlow();
        flow.insert(0.0f, createPosTween(this.bottomBar, TweenHelper.getTargetPosition(this.bottomBar.position, TweenHelper.instance.bottom, TweenHelper.TargetType.JUST_Y)));
        flow.insert(0.05f, createPosTween(this.signInButton.transform, TweenHelper.getTargetPosition(this.signInButton.transform.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.1f, createPosTween(this.passwordBox, TweenHelper.getTargetPosition(this.passwordBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.15f, createPosTween(this.usernameBox, TweenHelper.getTargetPosition(this.usernameBox.position, TweenHelper.instance.right, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.2f, createPosTween(this.backButton.transform, TweenHelper.getTargetPosition(this.backButton.transform.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
        flow.insert(0.25f, createPosTween(this.signInBox, TweenHelper.getTargetPosition(this.signInBox.position, TweenHelper.instance.left, TweenHelper.TargetType.JUST_X)));
        flow.play();
        while (flow.state != GoTweenState.Complete)
            yield return null;

        flow.destroy();

        this.tweening = false;
    }

    protected override void Update()
    {
        // A closed keyboard clears both flags, so a later keyboard only feeds a field after its
        // area is clicked again.
        if (this.keyboard != null)
        {
            if (this.isUsernameKeyboard == true)
                this.emailField.text = this.keyboard.text;
            else if (this.isPasswordKeyboard == true)
            {
                // The masked text is shown, while the raw text is kept in password for the login
                // call.
                this.passwordField.text = StickUtil.formatPassword(this.keyboard.text);
                this.password = this.keyboard.text;
            }
        }
        else
        {
            this.isUsernameKeyboard = false;
            this.isPasswordKeyboard = false;
        }
    }

    void OnGUI()
    {
    }

    /// <summary>
    /// Selects the username field as the keyboard target and opens a keyboard seeded with its
    /// current text.
    /// </summary>
    private void usernameAreaClick()
    {
        this.isUsernameKeyboard = true;
        this.isPasswordKeyboard = false;

        if (this.hasUsernameBeenClicked == false)
        {
            this.emailField.text = string.Empty;
            this.hasUsernameBeenClicked = true;
        }

        this.keyboard = TouchScreenKeyboard.Open(this.emailField.text, TouchScreenKeyboardType.Default, false, false, false);
    }

    private void passwordAreaClick()
    {
        this.isUsernameKeyboard = false;
        this.isPasswordKeyboard = true;

        if (this.hasPasswordBeenClicked == false)
        {
            this.passwordField.text = string.Empty;
            this.password = string.Empty;
            this.hasPasswordBeenClicked = true;
        }

        // Seeded with the typed password, not the masked field; the last argument opens a secure
        // keyboard so the password is masked while typing.
        this.keyboard = TouchScreenKeyboard.Open(this.password, TouchScreenKeyboardType.Default, false, false, true);
    }

    /// <summary>
    /// Closes the keyboard first so Update stops rewriting the fields while the request runs.
    /// </summary>
    private void signInButtonClicked()
    {
        if (this.keyboard != null && TouchScreenKeyboard.visible == true)
            this.keyboard.active = false;

        // A fresh handler per click; all three result handlers below remove these subscriptions.
        this.garteNoLoginHandler = new GarteNoLogin();
        this.garteNoLoginHandler.sendLoginComplete += this.onSendLoginComplete;
        this.garteNoLoginHandler.sendLoginConflict += this.onSendLoginConflict;
        this.garteNoLoginHandler.sendLoginFailed += this.onSendLoginFailed;
        if (this.addAccount == true)
        {
            int oldPlayerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
            // Sending the current player id lets the login attach to the existing player; the
            // plain path sends 0.
            this.garteNoLoginHandler.sendLogin(this.emailField.text, this.password, oldPlayerId);
        }
        else
            this.garteNoLoginHandler.sendLogin(this.emailField.text, this.password, 0);
        // Form hidden and spinner shown until one of the login events arrives.
        this.hidden.SetActive(false);
        this.loading.SetActive(true);
    }

    /// <summary>
    /// These navigation handlers close the keyboard before leaving so it cannot keep writing into
    /// this menu's fields.
    /// </summary>
    private void createAccountButtonClicked()
    {
        if (this.keyboard != null && TouchScreenKeyboard.visible == true)
            this.keyboard.active = false;

        this.StartCoroutine(App.instance.showCreateAccountMenu(this.addAccount));
    }

    private void forgotPasswordButtonClicked()
    {
        if (this.keyboard != null && TouchScreenKeyboard.visible == true)
            this.keyboard.active = false;

        this.StartCoroutine(App.instance.showForgotPasswordMenu());
    }

    private void backButtonClicked()
    {
        if (this.keyboard != null && TouchScreenKeyboard.visible == true)
            this.keyboard.active = false;

        App.instance.tweenBack();
    }

    #region GarteNo Login

    /// <summary>
    /// Successful login: restores the form, drops the handler, and stores the returned progress.
    /// </summary>
    private void onSendLoginComplete(UserData userData)
    {
        this.hidden.SetActive(true);
        this.loading.SetActive(false);

        this.garteNoLoginHandler.sendLoginComplete -= this.onSendLoginComplete;
        this.garteNoLoginHandler.sendLoginConflict -= this.onSendLoginConflict;
        this.garteNoLoginHandler.sendLoginFailed -= this.onSendLoginFailed;

        FlurryAnalytics.logEvent("GarteNo login", false);
        this.garteNoLoginHandler = null;

        // A plain sign-in first wipes local progress so it does not mix with the account's data;
        // adding an account keeps it.
        if (this.addAccount == false)
            ProgressStore.ClearPlayerProgressForCleanLogin();
        ProgressStore.StorePlayerProgress(userData);
        ProgressStore.storeUnlockable(UnlockableIds.OnlineLogIn, 1, false);
        // Called last, after progress and the unlockable are stored.
        App.instance.loginDone();
    }

    /// <summary>
    /// Asks whether to switch to the account the server reported instead of the current one.
    /// </summary>
    private void onSendLoginConflict(UserData userData)
    {
        this.garteNoLoginHandler.sendLoginComplete -= this.onSendLoginComplete;
        this.garteNoLoginHandler.sendLoginConflict -= this.onSendLoginConflict;
        this.garteNoLoginHandler.sendLoginFailed -= this.onSendLoginFailed;

        this.conflictUser = userData;
        // An anonymous player (setting equal to 1) gets a different message; #player1 becomes the
        // current name and #player2 the other account's name.
        string confirmationText = SettingsStore.retrieveSetting<int>(SettingsIds.isAnonymous) == 1 ? StringsStore.retrieve(StringIds.loginConflictAnonymous) : StringsStore.retrieve(StringIds.loginConflict);
        string firstPlayerName = SettingsStore.retrieveSetting<string>(SettingsIds.playerFullName);
        confirmationText = confirmationText.Replace("#player1", firstPlayerName).Replace("#player2", userData.displayName);

        // Both overlay subscriptions are removed again when either answer is chosen.
        this.conflictOverlay.yesSelected += this.signInToConflict;
        this.conflictOverlay.noSelected += this.staySignedIn;
        this.conflictOverlay.init(confirmationText);

        // The form stays hidden while the overlay is shown; the chosen answer decides what
        // reappears.
        this.loading.SetActive(false);
    }

    /// <summary>
    /// Player chose the other account: its full profile is fetched with the handler kept from the
    /// conflict.
    /// </summary>
    private void signInToConflict()
    {
        this.conflictOverlay.yesSelected -= this.signInToConflict;
        this.conflictOverlay.noSelected -= this.staySignedIn;
        this.loading.SetActive(true);
        this.conflictOverlay.hide();

        this.garteNoLoginHandler.fetchProfileComplete += this.onConflictProfileComplete;
        this.garteNoLoginHandler.fetchProfileFailed += this.onConflictProfileFailed;
        this.garteNoLoginHandler.fetchPlayerProfile(Convert.ToInt32(this.conflictUser.playerId));
        // Recorded right away, before the profile fetch reports back.
        ProgressStore.storeUnlockable(UnlockableIds.OnlineLogIn, 1, false);
    }

    /// <summary>
    /// Unlike the normal login path, progress is always cleared here before the fetched profile is
    /// stored.
    /// </summary>
    private void onConflictProfileComplete(UserData userData)
    {
        this.hidden.SetActive(true);
        this.loading.SetActive(false);

        this.garteNoLoginHandler.fetchProfileComplete -= this.onConflictProfileComplete;
        this.garteNoLoginHandler.fetchProfileFailed -= this.onConflictProfileFailed;

        ProgressStore.ClearPlayerProgressForCleanLogin();
        ProgressStore.StorePlayerProgress(userData);
        // The switched-to account is a named one, so the anonymous flag is reset to 0.
        SettingsStore.storeSetting(SettingsIds.isAnonymous, 0);

        App.instance.loginDone();
    }

    /// <summary>
    /// Only restores the form and drops the subscriptions; no message is shown to the player.
    /// </summary>
    private void onConflictProfileFailed()
    {
        this.hidden.SetActive(true);
        this.loading.SetActive(false);

        this.garteNoLoginHandler.fetchProfileComplete -= this.onConflictProfileComplete;
        this.garteNoLoginHandler.fetchProfileFailed -= this.onConflictProfileFailed;
    }

    /// <summary>
    /// Player kept the current account: the conflict account is forgotten and the form shown again;
    /// the spinner was already turned off.
    /// </summary>
    private void staySignedIn()
    {
        this.conflictOverlay.yesSelected -= this.signInToConflict;
        this.conflictOverlay.noSelected -= this.staySignedIn;
        this.conflictUser = null;
        this.conflictOverlay.hide();

        this.hidden.SetActive(true);
    }

    /// <summary>
    /// Shows the error in a warning overlay and deactivates this menu until the overlay's OK button
    /// is pressed.
    /// </summary>
    private void onSendLoginFailed(string error)
    {
        this.hidden.SetActive(true);
        this.loading.SetActive(false);

        this.setActive(false);
        
        this.garteNoLoginHandler.sendLoginComplete -= this.onSendLoginComplete;
        this.garteNoLoginHandler.sendLoginConflict -= this.onSendLoginConflict;
        this.garteNoLoginHandler.sendLoginFailed -= this.onSendLoginFailed;
        this.garteNoLoginHandler = null;

        // The error is first tried as a string id; when the lookup yields an empty string, the raw
        // error text is shown instead.
        string displayError = StringsStore.retrieve(error);
        if (displayError == string.Empty)
            displayError = error;
        this.warningOverlay = MenuManager.instance.instantiateWarningOkOverlay();
        this.warningOverlay.init(displayError);
        this.warningOverlay.onOkButtonClicked += this.warningOverlayOkButtonClick;
    }

    /// <summary>
    /// Dismisses the warning overlay and reactivates the menu so the player can try again.
    /// </summary>
    private void warningOverlayOkButtonClick()
    {
        this.warningOverlay.onOkButtonClicked -= this.warningOverlayOkButtonClick;
        GameObject.Destroy(this.warningOverlay.gameObject);
        this.setActive(true);
    }

    #endregion GarteNo Login
}
