/*
 * Static helpers for push-notification registration with the game server. sendDeviceIdToServer
 * reads the stored player id, picks a two-letter language code from the system language, and posts
 * a JSON body to the player's notifications endpoint. waitForRegistrationComplete is a coroutine
 * that calls sendDeviceId once per frame until it reports true, then destroys the GameObject of
 * the static runner and clears that field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Json;
using UnityEngine;

public class NotificationsManager
{
    /// <summary>
    /// The {id} placeholder is replaced with the player id before posting, so player 42 posts to
    /// /api/soccer/player/42/notifications.
    /// </summary>
    private const string regUrl = "/api/soccer/player/{id}/notifications";
    private static bool registered = false;
    private static int playerId = 0;
    private static MonoBehaviour runner = null;

    public static void checkRegistration()
    {
    }

    private static IEnumerator waitForRegistrationComplete()
    {
        // Each pass yields one frame, so a failed attempt is retried on the next frame rather than
        // in a tight loop.
        while (NotificationsManager.registered == false)
        {
            NotificationsManager.registered = NotificationsManager.sendDeviceId();
            yield return null;
        }
        GameObject.Destroy(NotificationsManager.runner.gameObject);
        NotificationsManager.runner = null;
    }

    private static void register()
    {
    }

    public static bool sendDeviceId()
    {
        return false;
    }

    public static IDictionary[] getNotifications()
    {
        return null;
    }

    public static void clearAllNotifications()
    {
    }

    private static void sendDeviceIdToServer(string deviceId, string service)
    {
        // This local playerId hides the static field of the same name; the stored setting, not the
        // static, is what goes into the body and URL.
        int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
        string lang = "en";
        // Defaults to "en"; only one system language can match, so mixing else-if and plain if
        // still yields one code, for example French gives "fr".
        if (Application.systemLanguage.Equals(SystemLanguage.French) == true)
            lang = "fr";
        else if (Application.systemLanguage.Equals(SystemLanguage.German) == true)
            lang = "de";
        if (Application.systemLanguage.Equals(SystemLanguage.Italian) == true)
            lang = "it";
        if (Application.systemLanguage.Equals(SystemLanguage.Portuguese) == true)
            lang = "pt";
        if (Application.systemLanguage.Equals(SystemLanguage.Spanish) == true)
            lang = "es";

        JsonObject data = new JsonObject();
        data.Add("playerId", playerId);
        data.Add("pushId", deviceId);
        data.Add("pushService", service);
        data.Add("appId", "com.garteno.ixrobex");
        data.Add("language", lang);

        JsonRequest jsonRequest = new JsonRequest();
        string postUrl = regUrl.Replace("{id}", playerId.ToString());
        // The body carries player id, push id, push service name, a fixed app id and the language
        // code.
        jsonRequest.postRequest(postUrl, data);
    }
}
