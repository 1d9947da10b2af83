// Stand-in for the Unity engine's Social API (Game Center and the like). Sign-in services are not
// rebuilt: no one is ever signed in, and every request reports failure on a later frame.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        Texture2D image { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        IUserProfile[] friends { get; }
        void Authenticate(Action<bool> callback);
        void LoadFriends(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ShowAchievementsUI();
    }

    /// <summary>The one local user of a sign-in service that is not here: never signed in.</summary>
    public class SignedOutUser : ILocalUser
    {
        public string userName { get { return ""; } }
        public string id { get { return ""; } }
        public Texture2D image { get { return null; } }
        public bool authenticated { get { return false; } }
        public IUserProfile[] friends { get { return new IUserProfile[0]; } }
        public void Authenticate(Action<bool> callback) { if (callback != null) Engine.NextFrame(() => callback(false)); }
        public void LoadFriends(Action<bool> callback) { if (callback != null) Engine.NextFrame(() => callback(false)); }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform : ISocialPlatform
    {
        readonly ILocalUser m_user = new SignedOutUser();
        public ILocalUser localUser { get { return m_user; } }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { if (callback != null) Engine.NextFrame(() => callback(false)); }
        public void ShowAchievementsUI() { Debug.Log("Game Center is not here: no achievements to show"); }
        public static void ShowDefaultAchievementCompletionBanner(bool value) { }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; set; } = new SocialPlatforms.GameCenter.GameCenterPlatform();
    }
}
