using System;
using UnityEngine;

/// <summary>
/// Handles the Logging in process.
/// </summary>
public class LoginHandler : MonoBehaviour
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
    /// The conflict overlay.
    /// </summary>
    public ConflictOverlay conflictOverlay;

    /// <summary>
    /// Event handler for when the login is done.
    /// </summary>
    public Action<bool> loginComplete;

    /// <summary>
    /// Event handler for when the friends from the social network have been followed.
    /// </summary>
    public Action<bool, UserData[]> followFriendsComplete;

    /// <summary>
    /// The login handler.
    /// </summary>
    private GarteNoLogin garteNoLoginHandler;

    /// <summary>
    /// The warning overlay.
    /// </summary>
    private WarningOkOverlay warningOverlay;

    /// <summary>
    /// Whether this is an add account call.
    /// </summary>
    private bool addAccount;

    /// <summary>
    /// Whether this should wait for the followed friends or not.
    /// </summary>
    private bool waitForFollow;

    /// <summary>
    /// The conflict user.
    /// </summary>
    private UserData conflictUser;

    /// <summary>
    /// The login mode.
    /// </summary>
    private LoginMode loginMode;

    /// <summary>
    /// The login identifier.
    /// </summary>
    private string loginId;

    /// <summary>
    /// The social network profile picture URL.
    /// </summary>
    private string pictureURL;

    /// <summary>
    /// The social network profile texture.
    /// </summary>
    public Texture2D photoTexture;


    /// <summary>
    /// Initialize this instance.
    /// </summary>
    /// <param name="addAccount">Whether is add account operation or not.</param>
    /// <param name="waitForFollow">Whether to wait for the followed friends response or not.</param>
    public void init(bool addAccount, bool waitForFollow)
    {
        // hidden is optional and is null-checked everywhere it is used, but loading and
        // conflictOverlay must be set.
        this.addAccount = addAccount;
        this.waitForFollow = waitForFollow;
        if (hidden != null)
        {
            hidden.SetActive(true);
        }
        loading.SetActive(false);
        conflictOverlay.hide();
    }

    /// <summary>
    /// Raises the send login complete event.
    /// </summary>
    /// <param name="userData">User data from the server.</param>
    private void onSendLoginComplete(UserData userData)
    {
        garteNoLoginHandler.sendLoginComplete -= onSendLoginComplete;
        garteNoLoginHandler.sendLoginConflict -= onSendLoginConflict;
        garteNoLoginHandler.sendLoginFailed -= onSendLoginFailed;
        garteNoLoginHandler = null;

        storeLoginData(userData);
        // When following friends must be waited for, the loading view stays up until
        // followFriendsDone; anonymous login never follows friends, so it always clears here.
        if (!waitForFollow || loginMode == LoginMode.Anonymous)
        {
            if (hidden != null)
            {
                hidden.SetActive(true);
            }
            loading.SetActive(false);
        }

        ProgressStore.storeUnlockable(UnlockableIds.OnlineLogIn, 1f);
    }

    /// <summary>
    /// Stores the login data in the different stores.
    /// </summary>
    /// <param name="userData">User data from the server.</param>
    private void storeLoginData(UserData userData)
    {
        // A new login first clears stored progress; adding an account keeps it and stores the
        // server data over it.
        if (!addAccount)
        {
            ProgressStore.ClearPlayerProgressForCleanLogin();
        }
        ProgressStore.StorePlayerProgress(userData);

        switch (loginMode)
        {
            case LoginMode.Anonymous:
                // An anonymous login clears all three social ids so no earlier sign-in stays
                // linked.
                SettingsStore.storeSetting(SettingsIds.gameCenterPlayerId, string.Empty);
                SettingsStore.storeSetting(SettingsIds.facebookPlayerId, string.Empty);
                SettingsStore.storeSetting(SettingsIds.googlePlusPlayerId, string.Empty);
                break;
            case LoginMode.GameCenter:
                if (photoTexture != null)
                {
                    // The photo is stored only when one was captured, which depends on
                    // App.USE_GAMECENTER_PHOTO at authentication.
                    SettingsStore.storePhoto(SettingsIds.socialNetworkPhoto, photoTexture.EncodeToPNG());
                }
                SettingsStore.storeSetting(SettingsIds.gameCenterPlayerId, loginId);
                SettingsStore.storeSetting(SettingsIds.isSignedInWithGameCenter, true);
                GameCenterManager.instance.followFriends(followFriendsDone);
                break;
            case LoginMode.GooglePlus:
                SettingsStore.storeSetting(SettingsIds.googlePlusPlayerId, loginId);
                SettingsStore.storeSetting(SettingsIds.isSignedInWithGooglePlus, true);
                GooglePlusManager.instance.followFriends(followFriendsDone);
                break;
            case LoginMode.Facebook:
                SettingsStore.storeSetting(SettingsIds.facebookAvatarURL, pictureURL);
                SettingsStore.storeSetting(SettingsIds.facebookPlayerId, loginId);
                SettingsStore.storeSetting(SettingsIds.isSignedInWithFacebook, true);
                FacebookManager.instance.followFriends(followFriendsDone);
                break;
        }

        // loginComplete fires before the follow callback may arrive, so listeners must not expect
        // the friend list yet.
        if (loginComplete != null)
        {
            loginComplete(true);
        }
    }

    /// <summary>
    /// Raises the send login conflict event.
    /// </summary>
    /// <param name="userData">User data from the server.</param>
    private void onSendLoginConflict(UserData userData)
    {
        // The handler is unsubscribed but kept, because signInToConflict needs it to fetch the
        // conflicting profile.
        garteNoLoginHandler.sendLoginComplete -= onSendLoginComplete;
        garteNoLoginHandler.sendLoginConflict -= onSendLoginConflict;
        garteNoLoginHandler.sendLoginFailed -= onSendLoginFailed;

        conflictUser = userData;
        // The anonymous setting being 1 selects the message worded for an anonymous player.
        string text = SettingsStore.retrieveSetting<int>(SettingsIds.isAnonymous) == 1 ? StringsStore.retrieve("loginConflictAnonymous") : StringsStore.retrieve("loginConflict");
        string playerFullName = SettingsStore.retrieveSetting<string>(SettingsIds.playerFullName);
        // #player1 is replaced with the current player's name and #player2 with the conflicting
        // account's name.
        text = text.Replace("#player1", playerFullName).Replace("#player2", userData.displayName);
        // Both are removed again when either answer is chosen.
        conflictOverlay.yesSelected += signInToConflict;
        conflictOverlay.noSelected += staySignedIn;

        loading.SetActive(false);
        conflictOverlay.init(text);
    }

    /// <summary>
    /// Signs in with the account in conflict.
    /// </summary>
    private void signInToConflict()
    {
        conflictOverlay.yesSelected -= signInToConflict;
        conflictOverlay.noSelected -= staySignedIn;
        loading.SetActive(true);
        conflictOverlay.hide();
        garteNoLoginHandler.fetchProfileComplete += onConflictProfileComplete;
        garteNoLoginHandler.fetchProfileFailed += onConflictProfileFailed;
        // The server returns the conflicting player id in a form that needs converting to an int
        // for the fetch.
        garteNoLoginHandler.fetchPlayerProfile(Convert.ToInt32(conflictUser.playerId));
        ProgressStore.storeUnlockable(UnlockableIds.OnlineLogIn, 1f);
    }

    /// <summary>
    /// Raises the conflict profile complete event.
    /// </summary>
    /// <param name="userData">User data from server.</param>
    private void onConflictProfileComplete(UserData userData)
    {
        if (!waitForFollow || loginMode == LoginMode.Anonymous)
        {
            if (hidden != null)
            {
                hidden.SetActive(true);
            }
            loading.SetActive(false);
        }

        garteNoLoginHandler.fetchProfileComplete -= onConflictProfileComplete;
        garteNoLoginHandler.fetchProfileFailed -= onConflictProfileFailed;
        // Switching to the conflicting account always replaces local progress, whatever addAccount
        // says.
        ProgressStore.ClearPlayerProgressForCleanLogin();
        ProgressStore.StorePlayerProgress(userData);
        SettingsStore.storeSetting(SettingsIds.isAnonymous, 0);

        // Exactly one social sign-in flag is left true, matching the network used for this login.
        switch (loginMode)
        {
            case LoginMode.GameCenter:
                SettingsStore.storeSetting(SettingsIds.gameCenterPlayerId, loginId);
                SettingsStore.storeSetting(SettingsIds.isSignedInWithGameCenter, true);
                SettingsStore.storeSetting(SettingsIds.isSignedInWithGooglePlus, false);
                SettingsStore.storeSetting(SettingsIds.isSignedInWithFacebook, false);
                GameCenterManager.instance.followFriends(followFriendsDone);
                break;
            case LoginMode.GooglePlus:
                SettingsStore.storeSetting(SettingsIds.googlePlusPlayerId, loginId);
                SettingsStore.storeSetting(SettingsIds.isSignedInWithGooglePlus, true);
                SettingsStore.storeSetting(SettingsIds.isSignedInWithGameCenter, false);
                SettingsStore.storeSetting(SettingsIds.isSignedInWithFacebook, false);
                GooglePlusManager.instance.followFriends(followFriendsDone);
                break;
            case LoginMode.Facebook:
                SettingsStore.storeSetting(SettingsIds.facebookAvatarURL, pictureURL);
                SettingsStore.storeSetting(SettingsIds.facebookPlayerId, loginId);
                SettingsStore.storeSetting(SettingsIds.isSignedInWithFacebook, true);
                SettingsStore.storeSetting(SettingsIds.isSignedInWithGooglePlus, false);
                SettingsStore.storeSetting(SettingsIds.isSignedInWithGameCenter, false);
                FacebookManager.instance.followFriends(followFriendsDone);
                break;
        }

        if (loginComplete != null)
        {
            loginComplete(true);
        }
    }

    /// <summary>
    /// Raises the conflict profile failed event.
    /// </summary>
    private void onConflictProfileFailed()
    {
        if (hidden != null)
        {
            hidden.SetActive(true);
        }
        loading.SetActive(false);
        garteNoLoginHandler.fetchProfileComplete -= onConflictProfileComplete;
        garteNoLoginHandler.fetchProfileFailed -= onConflictProfileFailed;
    }

    /// <summary>
    /// Called when the user decides to stay in his or her logged in account.
    /// </summary>
    private void staySignedIn()
    {
        // Choosing to stay drops the conflicting account and keeps the current one; the loading
        // view was already hidden when the overlay opened.
        conflictOverlay.yesSelected -= signInToConflict;
        conflictOverlay.noSelected -= staySignedIn;
        conflictUser = null;
        conflictOverlay.hide();
        if (hidden != null)
        {
            hidden.SetActive(true);
        }
    }

    /// <summary>
    /// Raises the send login failed event.
    /// </summary>
    /// <param name="error">Error.</param>
    private void onSendLoginFailed(string error)
    {
        if (hidden != null)
        {
            hidden.SetActive(true);
        }
        loading.SetActive(false);
        garteNoLoginHandler.sendLoginComplete -= onSendLoginComplete;
        garteNoLoginHandler.sendLoginConflict -= onSendLoginConflict;
        // The anonymous complete handler is removed too, because this failure handler serves both
        // the anonymous and the social flows.
        garteNoLoginHandler.sendLoginComplete -= onSendLoginCompleteAnon;
        garteNoLoginHandler.sendLoginFailed -= onSendLoginFailed;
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
        UnityEngine.Object.Destroy(warningOverlay.gameObject);
        if (hidden != null)
        {
            hidden.SetActive(true);
        }
    }

    /// <summary>
    /// Called when the followFriends operation is finished.
    /// </summary>
    /// <param name="success">Whether the operation was successful or not.</param>
    /// <param name="userData">List of UserData. (friends followed in the social network).</param>
    public void followFriendsDone(bool success, UserData[] userData)
    {
        // When waitForFollow is set, this is where the loading view finally goes away.
        if (waitForFollow)
        {
            if (hidden != null)
            {
                hidden.SetActive(true);
            }
            loading.SetActive(false);
        }

        if (followFriendsComplete != null)
        {
            followFriendsComplete(success, userData);
        }
    }

    /// <summary>
    /// Signs in anonymously (skipps the login operation).
    /// </summary>
    public void signInAnonymous()
    {
        // An anonymous sign-in always counts as a new login, so earlier progress is cleared.
        addAccount = false;
        garteNoLoginHandler = new GarteNoLogin();
        garteNoLoginHandler.sendLoginComplete += onSendLoginCompleteAnon;
        garteNoLoginHandler.sendLoginFailed += onSendLoginFailed;
        loginMode = LoginMode.Anonymous;
        loginId = string.Empty;

        if (hidden != null)
        {
            hidden.SetActive(false);
        }
        loading.SetActive(true);
        // The device's unique identifier is what identifies the anonymous player to the server.
        garteNoLoginHandler.sendAnonymousLogin(SystemInfo.deviceUniqueIdentifier);
    }

    /// <summary>
    /// Raises the send login complete anon event.
    /// </summary>
    /// <param name="userData">User data from server.</param>
    private void onSendLoginCompleteAnon(UserData userData)
    {
        garteNoLoginHandler.sendLoginComplete -= onSendLoginCompleteAnon;
        garteNoLoginHandler.sendLoginFailed -= onSendLoginFailed;
        garteNoLoginHandler = null;

        storeLoginData(userData);
        if (hidden != null)
        {
            hidden.SetActive(true);
        }
        loading.SetActive(false);
        FlurryAnalytics.logEvent("Login skip");
    }

    /// <summary>
    /// Signs in with Facebook.
    /// </summary>
    public void signInFacebook()
    {
        if (hidden != null)
        {
            hidden.SetActive(false);
        }
        loading.SetActive(true);
        FacebookManager.instance.authenticate(onFacebookAuthenticationComplete);
    }

    /// <summary>
    /// Raises the Facebook authentication complete event.
    /// </summary>
    /// <param name="success">If the operation was successful.</param>
    /// <param name="userData">User data from Facebook.</param>
    private void onFacebookAuthenticationComplete(bool success, FacebookUserData userData)
    {
        // On a failed or cancelled authentication the form comes back with no error shown.
        if (success)
        {
            FlurryAnalytics.logEvent("Facebook login");
            garteNoLoginHandler = new GarteNoLogin();
            garteNoLoginHandler.sendLoginComplete += onSendLoginComplete;
            garteNoLoginHandler.sendLoginConflict += onSendLoginConflict;
            garteNoLoginHandler.sendLoginFailed += onSendLoginFailed;
            loginMode = LoginMode.Facebook;
            loginId = userData.playerId;
            pictureURL = userData.pictureURL;

            // When adding an account, the stored player id is sent so the server links this
            // network to it; otherwise 0 is sent.
            if (addAccount)
            {
                int id = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
                garteNoLoginHandler.sendFacebookLogin(userData, id);
            }
            else
            {
                garteNoLoginHandler.sendFacebookLogin(userData, 0);
            }
        }
        else
        {
            if (hidden != null)
            {
                hidden.SetActive(true);
            }
            loading.SetActive(false);
        }
    }

    /// <summary>
    /// Signs in with GameCenter.
    /// </summary>
    public void signInGameCenter()
    {
        if (hidden != null)
        {
            hidden.SetActive(false);
        }
        loading.SetActive(true);
        GameCenterManager.instance.authenticate(onGameCenterAuthenticationComplete);
    }

    /// <summary>
    /// Raises the Game Center authentication complete event.
    /// </summary>
    /// <param name="success">If the operation was successful.</param>
    /// <param name="userData">User data from GameCenter.</param>
    private void onGameCenterAuthenticationComplete(bool success, SocialUserData userData)
    {
        if (success)
        {
            FlurryAnalytics.logEvent("Game Center login");
            garteNoLoginHandler = new GarteNoLogin();
            garteNoLoginHandler.sendLoginComplete += onSendLoginComplete;
            garteNoLoginHandler.sendLoginConflict += onSendLoginConflict;
            garteNoLoginHandler.sendLoginFailed += onSendLoginFailed;
            loginMode = LoginMode.GameCenter;
            loginId = userData.playerId;

            // With the photo flag off, photoTexture is cleared so a photo from an earlier sign-in
            // is not stored.
            if (App.USE_GAMECENTER_PHOTO)
            {
                photoTexture = userData.photoTexture;
            }
            else
            {
                photoTexture = null;
            }

            if (addAccount)
            {
                int id = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
                garteNoLoginHandler.sendGameCenterLogin(userData, id);
            }
            else
            {
                garteNoLoginHandler.sendGameCenterLogin(userData, 0);
            }
        }
        else
        {
            if (hidden != null)
            {
                hidden.SetActive(true);
            }
            loading.SetActive(false);
        }
    }

    /// <summary>
    /// Signs in with Google+
    /// </summary>
    public void signInGooglePlus()
    {
        if (hidden != null)
        {
            hidden.SetActive(false);
        }
        loading.SetActive(true);
        GooglePlusManager.instance.authenticate(onGooglePlusAuthenticationComplete);
    }

    /// <summary>
    /// Raises the Google+ authentication complete event.
    /// </summary>
    /// <param name="success">If the operation was successful.</param>
    /// <param name="userData">User data from Google+.</param>
    private void onGooglePlusAuthenticationComplete(bool success, SocialUserData userData)
    {
        if (success)
        {
            FlurryAnalytics.logEvent("Google+ login");
            garteNoLoginHandler = new GarteNoLogin();
            garteNoLoginHandler.sendLoginComplete += onSendLoginComplete;
            garteNoLoginHandler.sendLoginConflict += onSendLoginConflict;
            garteNoLoginHandler.sendLoginFailed += onSendLoginFailed;
            loginMode = LoginMode.GooglePlus;
            loginId = userData.playerId;

            if (addAccount)
            {
                int id = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
                garteNoLoginHandler.sendGooglePlusLogin(userData, id);
            }
            else
            {
                garteNoLoginHandler.sendGooglePlusLogin(userData, 0);
            }
        }
        else
        {
            if (hidden != null)
            {
                hidden.SetActive(true);
            }
            loading.SetActive(false);
        }
    }
}
