// Stand-in for the Google Play Games plugin: the sign-in service is not rebuilt. The local user is
// never signed in; sign-in, friends and achievement reports fail on a later frame.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
		public static bool DebugLogEnabled { get; set; }

		readonly LocalUser user = new LocalUser();

		public ILocalUser localUser { get { return user; } }

		public void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			PluginRunner.later(() => { if (callback != null) callback(false); });
		}

		public void ShowAchievementsUI()
		{
		}

		class LocalUser : ILocalUser
		{
			public string id { get { return string.Empty; } }
			public string userName { get { return string.Empty; } }
			public Texture2D image { get { return null; } }
			public bool authenticated { get { return false; } }
			public IUserProfile[] friends { get { return new IUserProfile[0]; } }

			public void Authenticate(Action<bool> callback)
			{
				PluginRunner.later(() => callback(false));
			}

			public void LoadFriends(Action<bool> callback)
			{
				PluginRunner.later(() => callback(false));
			}
		}
	}
}
