// Shared by the plugin stand-ins: a hidden object kept across scenes that calls their callbacks
// on a later frame and drives the playing tween flows each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class PluginRunner : MonoBehaviour
{
	internal static readonly List<GoTweenFlow> flows = new List<GoTweenFlow>();
	static PluginRunner instance;

	internal static void ensure()
	{
		if (instance != null) return;
		GameObject go = new GameObject("PluginRunner");
		DontDestroyOnLoad(go);
		instance = go.AddComponent<PluginRunner>();
	}

	/// <summary>Calls the action on the next frame.</summary>
	internal static void later(Action action)
	{
		ensure();
		instance.StartCoroutine(callNextFrame(action));
	}

	static IEnumerator callNextFrame(Action action)
	{
		yield return null;
		action();
	}

	void Update()
	{
		foreach (GoTweenFlow flow in flows.ToArray())
			flow.update(Time.deltaTime);
	}
}
