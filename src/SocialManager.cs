/*
 * Wraps one social platform, Game Center or Google Play Games, chosen when the object is built.
 * authenticate and followFriends store their callback in a field, start the platform's
 * asynchronous call, and invoke the callback once from the completion handler before clearing it.
 * Friend ids from the platform are passed to GarteNoLogin, which follows them on the game server
 * and returns the matching users. Sign-in state is also written to a per-platform setting.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

public class SocialManager
{
    public enum Platforms
    {
        GameCenter,
        GooglePlus
    }
    private System.Action<bool, SocialUserData> onAuthenticationComplete;
    private System.Action<bool, UserData[]> onFollowFriendsComplete;
    private ISocialPlatform socialPlatform;
    private Platforms platform;
    private GarteNoLogin garteNoLogin;

    /// <summary>
    /// The platform is fixed for the object's lifetime; any value other than GameCenter selects
    /// Google Play Games.
    /// </summary>
    public SocialManager(Platforms platform)
    {
        this.platform = platform;

        if (platform == Platforms.GameCenter)
            this.gameCenterInit();
        else
            this.googlePlusInit();
    }

    private void gameCenterInit()
    {
        GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
        this.socialPlatform = new GameCenterPlatform();
    }

    private void googlePlusInit()
    {
        // Turns on the Play Games plugin's debug logging.
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        this.socialPlatform = GooglePlayGames.PlayGamesPlatform.Instance;
    }

    public bool authenticated
    {
        get
        {
            return this.socialPlatform.localUser.authenticated;
        }
    }

    /// <summary>
    /// Already signed in: the callback runs at once with the local user's data and settings are
    /// untouched.
    /// </summary>
    public void authenticate(System.Action<bool, SocialUserData> callback)
    {
        Debug.Log("SocialManager::authenticate");
        if (this.authenticated == true)
        {
            if (callback != null)
            {
                SocialUserData userData = new SocialUserData();
                userData.playerId = this.socialPlatform.localUser.id;
                userData.displayName = this.socialPlatform.localUser.userName;
                userData.photoTexture = this.socialPlatform.localUser.image;
                Debug.Log("SocialManager::authenticated :: " + this.socialPlatform.localUser.userName + " / " + this.socialPlatform.localUser.image);
                callback(true, userData);
            }
        }
        else
        {
            Social.Active = this.socialPlatform;
            // A second call before the first completes replaces this callback, so only the latest
            // caller is answered.
            this.onAuthenticationComplete = callback;
            // The signed-in flag is cleared before the attempt and set again only on success.
            SettingsStore.storeSetting(this.platform == Platforms.GameCenter ? SettingsIds.isSignedInWithGameCenter : SettingsIds.isSignedInWithGooglePlus, false);
            this.socialPlatform.localUser.Authenticate(this.authenticationComplete);
        }
    }

    /// <summary>
    /// On failure the callback receives null user data along with false.
    /// </summary>
    private void authenticationComplete(bool success)
    {
        Debug.Log("SocialManager::authenticationComplete. success: " + success);
        SocialUserData userData = null;
        if (success == true)
        {
            SettingsStore.storeSetting(this.platform == Platforms.GameCenter ? SettingsIds.isSignedInWithGameCenter : SettingsIds.isSignedInWithGooglePlus, true);
            userData = new SocialUserData();
            userData.playerId = this.socialPlatform.localUser.id;
            userData.displayName = this.socialPlatform.localUser.userName;
            userData.photoTexture = this.socialPlatform.localUser.image;
            Debug.Log("SocialManager::authenticationComplete :: " + this.socialPlatform.localUser.userName + " / " + this.socialPlatform.localUser.image);
        }
        else
            SettingsStore.storeSetting(this.platform == Platforms.GameCenter ? SettingsIds.isSignedInWithGameCenter : SettingsIds.isSignedInWithGooglePlus, false);
        if (this.onAuthenticationComplete != null)
        {
            this.onAuthenticationComplete(success, userData);
            this.onAuthenticationComplete = null;
        }
    }

    public void followFriends(System.Action<bool, UserData[]> callback)
    {
        // Needs both a platform sign-in and a stored game-server player id other than 0; otherwise
        // the callback gets false at once.
        if (this.authenticated == true && SettingsStore.retrieveSetting<int>(SettingsIds.playerId) != 0)
        {
            this.onFollowFriendsComplete = callback;
            this.socialPlatform.localUser.LoadFriends(this.retrieveFriendListComplete);
        }
        else if (callback != null)
            callback(false, null);
    }

    private void retrieveFriendListComplete(bool success)
    {
        if (success == true)
        {
            // An empty friend list reports success with an empty array and makes no server call.
            if (this.socialPlatform.localUser.friends.Length > 0)
            {
                // Copies only the platform ids, for example three friends give a three-element id
                // array sent to the server.
                string[] friends = new string[this.socialPlatform.localUser.friends.Length];
                for (int i = 0; i < this.socialPlatform.localUser.friends.Length; ++i)
                    friends[i] = this.socialPlatform.localUser.friends[i].id;

                int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
                this.garteNoLogin = new GarteNoLogin();
                this.garteNoLogin.followSocialFriendListComplete += this.onFollowFriendListComplete;
                this.garteNoLogin.followSocialFriendListFailed += this.onFollowFriendListFailed;
                if (this.platform == Platforms.GameCenter)
                    this.garteNoLogin.followGameCenterFriend(playerId, friends);
                else
                    this.garteNoLogin.followGooglePlusFriend(playerId, friends);
            }
            else
            {
                if (this.onFollowFriendsComplete != null)
                {
                    this.onFollowFriendsComplete(true, new UserData[] { });
                    this.onFollowFriendsComplete = null;
                }
            }
        }
        else
        {
            if (this.onFollowFriendsComplete != null)
            {
                this.onFollowFriendsComplete(false, null);
                this.onFollowFriendsComplete = null;
            }
        }
    }

    /// <summary>
    /// Does nothing while not authenticated; achievementId must be the platform's own key.
    /// </summary>
    public void updateAchievement(string achievementId, float progress)
    {
        if (this.authenticated == true)
        {
            this.socialPlatform.ReportProgress(achievementId, progress, this.updateAchievementComplete);
        }
    }

    public void showAchievementsUI()
    {
        this.socialPlatform.ShowAchievementsUI();
    }

    private void updateAchievementComplete(bool success)
    {
    }

    #region GarteNoLogin handlers

    /// <summary>
    /// Server follow finished: drops the GarteNoLogin handler and passes the followed users to the
    /// caller once.
    /// </summary>
    private void onFollowFriendListComplete(UserData[] userData)
    {
        this.garteNoLogin.followSocialFriendListComplete -= this.onFollowFriendListComplete;
        this.garteNoLogin.followSocialFriendListFailed -= this.onFollowFriendListFailed;
        this.garteNoLogin = null;

        if (this.onFollowFriendsComplete != null)
        {
            this.onFollowFriendsComplete(true, userData);
            this.onFollowFriendsComplete = null;
        }
    }

    /// <summary>
    /// Server follow failed: the caller gets false and null, matching a failed friend-list load.
    /// </summary>
    private void onFollowFriendListFailed()
    {
        this.garteNoLogin.followSocialFriendListComplete -= this.onFollowFriendListComplete;
        this.garteNoLogin.followSocialFriendListFailed -= this.onFollowFriendListFailed;
        this.garteNoLogin = null;

        if (this.onFollowFriendsComplete != null)
        {
            this.onFollowFriendsComplete(false, null);
            this.onFollowFriendsComplete = null;
        }
    }

    #endregion
}

/// <summary>
/// Filled from the platform's local user when authentication succeeds.
/// </summary>
public class SocialUserData
{
    public string playerId;
    public string displayName;
    public Texture2D photoTexture;
}
