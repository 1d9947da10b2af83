using System;
using System.Collections;
using System.Collections.Generic;
using System.Json;
using System.Text;
using UnityEngine;

/// <summary>
/// One request to the game server, at the serverDomain setting followed by the path; a new one is
/// made for each call. It runs on a hidden behaviour that outlives scene loads, so it finishes
/// after the caller drops it, and its callbacks come on a later frame, after the caller has
/// attached them.
/// </summary>
public class JsonRequest
{
	public Action<JsonValue> complete;
	public Action<string> failed;
	public Action networkCheckComplete;

	/// <summary>
	/// Whether the last request got an answer from the server.
	/// </summary>
	public static bool isOnline;

	private static Runner runner;

	/// <summary>
	/// Every caller passes false for the flag, and nothing shows what true would change.
	/// </summary>
	public void getRequest(string path, bool flag)
	{
		send(new WWW(url(path)), false);
	}

	public void postRequest(string path, JsonValue body)
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		send(new WWW(url(path), Encoding.UTF8.GetBytes(body.ToString()), headers), false);
	}

	/// <summary>
	/// Asks the server domain itself; any answer counts as online.
	/// </summary>
	public void checkNetworkAvailability()
	{
		send(new WWW(url("")), true);
	}

	private static string url(string path)
	{
		return SettingsStore.retrieveSetting<string>(SettingsIds.serverDomain) + path;
	}

	private void send(WWW www, bool isCheck)
	{
		if (runner == null)
		{
			runner = new GameObject("JsonRequest").AddComponent<Runner>();
		}
		runner.StartCoroutine(wait(www, isCheck));
	}

	/// <summary>
	/// No answer at all fails with "Check your internet connection", the text RetryingPostManager
	/// keeps a post on. An error status fails with the body's "error", or else the status text.
	/// </summary>
	private IEnumerator wait(WWW www, bool isCheck)
	{
		yield return null;
		yield return www;
		isOnline = www.responseHeaders.Count > 0;
		if (isCheck)
		{
			if (networkCheckComplete != null)
				networkCheckComplete();
			yield break;
		}
		if (!isOnline)
		{
			if (failed != null)
				failed("Check your internet connection");
			yield break;
		}
		JsonValue json = null;
		try
		{
			json = JsonValue.Parse(www.text);
		}
		catch (Exception)
		{
		}
		if (string.IsNullOrEmpty(www.error) && json != null)
		{
			if (complete != null)
				complete(json);
		}
		else if (failed != null)
		{
			failed(json is JsonObject && json.ContainsKey("error") ? (string)json["error"] : (string.IsNullOrEmpty(www.error) ? www.text : www.error));
		}
	}

	/// <summary>
	/// Hidden behaviour that runs the requests and is kept across scenes.
	/// </summary>
	private class Runner : MonoBehaviour
	{
		void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}
	}
}
