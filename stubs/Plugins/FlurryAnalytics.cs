// Stand-in for the Flurry analytics plugin: the service is not rebuilt; each event and its
// parameters are printed.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class FlurryAnalytics
{
	public static void startSession(string apiKey, string secondaryKey)
	{
		Debug.Log("Flurry: session started");
	}

	public static void logEvent(string eventName, bool isTimed = false)
	{
		Debug.Log("Flurry: " + eventName);
	}

	public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		Debug.Log("Flurry: " + eventName + " " + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value).ToArray()));
	}
}
