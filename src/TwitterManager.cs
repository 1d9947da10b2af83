/*
 * Appends a fixed link to the message, escapes the whole text as one data string, and opens the
 * twitter URL scheme to compose a post.
 */
using System;
using UnityEngine;

public static class TwitterManager
{
	public static void postMessage(string msg)
	{
		msg += " http://www.game.example/r/soccer ";
		msg = Uri.EscapeDataString(msg);

		if(debugOnly)
		{
			Debug.LogWarning("TW: '"+msg+"'");
		}
		else
		{
			Application.OpenURL("twitter://post?message=" + msg);
	    }
	}
	
	/// <summary>
	/// When true, the escaped text is logged instead of opened.
	/// </summary>
	private static readonly bool debugOnly = false;
}
