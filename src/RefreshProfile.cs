/*
 * Refreshes the player's sign-in state and profile. On the first Start in the process, it
 * re-authenticates stored social sign-ins in the order Game Center, Google Plus, Facebook, and
 * each authentication callback continues the chain. On every resume from pause, it fetches the
 * server profile for a signed-in player with a stored id, stores the progress and sends pending
 * posts. Without such a player it only runs a network availability check. Handler objects are kept
 * in fields until their callbacks unsubscribe and drop them.
 */
using UnityEngine;

public class RefreshProfile : MonoBehaviour
{
    /// <summary>
    /// Static, so it survives scene loads, and only the first RefreshProfile to start in the
    /// process runs the social sign-in checks.
    /// </summary>
    private static bool firstRun = true;

    /// <summary>
    /// Set only while a profile fetch is in flight, so the callbacks can unsubscribe from it and
    /// release it.
    /// </summary>
    private GarteNoLogin garteNoLoginHandler;
    /// <summary>
    /// Set only while a network check is in flight, for the same reason.
    /// </summary>
    private JsonRequest request;

    void Start()
    {
        if (firstRun)
        {
            firstRun = false;
            checkSocialNetworks();
        }
    }

    /// <summary>
    /// Unity passes false when the app returns to the foreground, so the profile refresh runs on
    /// each resume and not at first launch.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (!pauseStatus)
        {
            updateProfile();
        }
    }

    private void updateProfile()
    {
        bool playerIsSignedIn = SettingsStore.retrieveSetting<bool>(SettingsIds.isSignedIn);
        if (playerIsSignedIn)
        {
            int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
            // A player id of zero counts as no stored id, and the method falls through to the
            // network check.
            if (playerId != 0)
            {
                garteNoLoginHandler = new GarteNoLogin();
                garteNoLoginHandler.fetchProfileComplete += onProfileComplete;
                garteNoLoginHandler.fetchProfileFailed += onProfileFailed;
                garteNoLoginHandler.fetchPlayerProfile(playerId);
                return;
            }
        }

        // When there is no usable signed-in player, only a network availability check starts, and
        // its completion handler just unsubscribes.
        request = new JsonRequest();
        request.networkCheckComplete += networkCheckComplete;
        request.checkNetworkAvailability();
    }

    private void onProfileComplete(UserData userData)
    {
        // Unsubscribing before the field is cleared means the discarded handler no longer refers
        // back to this component.
        garteNoLoginHandler.fetchProfileComplete -= onProfileComplete;
        garteNoLoginHandler.fetchProfileFailed -= onProfileFailed;
        garteNoLoginHandler = null;

        // Progress from the fetched profile is stored, and then pending posts are sent; both
        // happen only on a successful fetch.
        ProgressStore.StorePlayerProgress(userData);

        RetryingPostManager.sendPendingPosts();
    }

    private void onProfileFailed()
    {
        garteNoLoginHandler.fetchProfileComplete -= onProfileComplete;
        garteNoLoginHandler.fetchProfileFailed -= onProfileFailed;
        garteNoLoginHandler = null;
    }

    private void networkCheckComplete()
    {
        request.networkCheckComplete -= networkCheckComplete;
        request = null;
    }

    private void checkSocialNetworks()
    {
        // Checks stop at the first service with a stored sign-in, and that service's callback
        // carries on the chain. Facebook is therefore reached on every path once the earlier
        // callbacks run.
        if (!checkGameCenterLogin() && !checkGooglePlusLogin())
        {
            checkFacebookLogin();
        }
    }

    // ======== GAME CENTER ========
    // =============================
    private bool checkGameCenterLogin()
    {
        // Both the signed-in flag and a non-empty stored player id are needed, and if either is
        // missing Game Center is skipped.
        if (SettingsStore.retrieveSetting<bool>(SettingsIds.isSignedInWithGameCenter)
            && SettingsStore.retrieveSetting<string>(SettingsIds.gameCenterPlayerId) != string.Empty)
        {
            GameCenterManager.instance.authenticate(gameCenterAuthenticated);
            return true;
        }
        return false;
    }

    private void gameCenterAuthenticated(bool success, SocialUserData userData)
    {
        if (success
            && userData != null)
        {
            // If the authenticated id differs from the stored one, the signed-in flag is cleared,
            // so later checks skip Game Center.
            if (userData.playerId == SettingsStore.retrieveSetting<string>(SettingsIds.gameCenterPlayerId))
            {
                GameCenterManager.instance.followFriends(null);
                enableMainMenuAchievementButton();
            }
            else
            {
                SettingsStore.storeSetting(SettingsIds.isSignedInWithGameCenter, false);
            }
        }
        // Google Plus is checked whether authentication succeeded or failed, and Facebook when
        // Google Plus is not set.
        if (!checkGooglePlusLogin())
        {
            checkFacebookLogin();
        }
    }

    // ======== GOOGLE PLUS ========
    // =============================
    private bool checkGooglePlusLogin()
    {
        if (SettingsStore.retrieveSetting<bool>(SettingsIds.isSignedInWithGooglePlus)
            && SettingsStore.retrieveSetting<string>(SettingsIds.googlePlusPlayerId) != string.Empty)
        {
            GooglePlusManager.instance.authenticate(googlePlusAuthenticated);
            return true;
        }
        return false;
    }

    private void googlePlusAuthenticated(bool success, SocialUserData userData)
    {
        if (success
            && userData != null)
        {
            // On a matching id, friends are followed and the achievement button is enabled. On a
            // different id, the Google Plus flag is cleared.
            if (userData.playerId == SettingsStore.retrieveSetting<string>(SettingsIds.googlePlusPlayerId))
            {
                GooglePlusManager.instance.followFriends(null);
                enableMainMenuAchievementButton();
            }
            else
            {
                SettingsStore.storeSetting(SettingsIds.isSignedInWithGooglePlus, false);
            }
        }
        // Facebook is checked after Google Plus whatever the authentication outcome.
        checkFacebookLogin();
    }

    // ======== FACEBOOK ========
    // ==========================
    private bool checkFacebookLogin()
    {
        if (SettingsStore.retrieveSetting<bool>(SettingsIds.isSignedInWithFacebook)
            && SettingsStore.retrieveSetting<string>(SettingsIds.facebookPlayerId) != string.Empty)
        {
            FacebookManager.instance.authenticate(facebookAuthenticated);
            return true;
        }
        return false;
    }
    private void facebookAuthenticated(bool success, FacebookUserData userData)
    {
        if (success
            && userData != null)
        {
            if (userData.playerId == SettingsStore.retrieveSetting<string>(SettingsIds.facebookPlayerId))
            {
                // Unlike the other two services, a Facebook match does not enable the achievement
                // button.
                FacebookManager.instance.followFriends(null);
            }
            else
            {
                SettingsStore.storeSetting(SettingsIds.isSignedInWithFacebook, false);
            }
        }
    }

    // ======== OTHER ========
    // =======================
    private void enableMainMenuAchievementButton()
    {
        // Looks up the menu by object name. If no MainMenu object or component exists, nothing
        // happens.
        GameObject mainMenuGameObject = GameObject.Find("MainMenu");
        if (mainMenuGameObject)
        {
            MainMenu mainMenu = mainMenuGameObject.GetComponent<MainMenu>();
            if (mainMenu)
            {
                mainMenu.enableAchievementButton();
            }
        }
    }
}
