// Stand-in for the Facebook service the game signs in, follows friends and posts through; the
// service is not rebuilt: sign-in and following report failure on a later frame, a post is only
// printed. It is compiled into the game's assembly (src/Assembly-CSharp.csproj), because its
// callbacks carry the game's own data types.
using System;
using UnityEngine;

public class FacebookManager
{
	private static FacebookManager _instance;
	public static FacebookManager instance
	{
		get
		{
			if (_instance == null)
				_instance = new FacebookManager();
			return _instance;
		}
	}

	public void authenticate(Action<bool, FacebookUserData> callback)
	{
		Engine.NextFrame(() => callback(false, null));
	}

	/// <summary>
	/// The callback may be null.
	/// </summary>
	public void followFriends(Action<bool, UserData[]> callback)
	{
		if (callback != null)
			Engine.NextFrame(() => callback(false, null));
	}

	public void postMessage(string message, object callback = null)
	{
		Debug.Log("Facebook post, not sent: " + message);
	}
}
