using System;
using System.Collections;
using UnityEngine;

public static class HTTPControllerScript
{
    /// <summary>
    /// The score server, by default the stand-in on this machine.
    /// </summary>
    public static string url = "http://127.0.0.1:5180/score";

    public static event Action OnReceived;

    /// <summary>
    /// Sends the stored name and the score; OnReceived fires once the server answers without error.
    /// </summary>
    public static IEnumerator SubmitScore(int score)
    {
        WWW www = new WWW(url + "?name=" + Uri.EscapeDataString(PlayerPrefs.GetString("NameOfMe")) + "&score=" + score);
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) Debug.LogError(www.error);
        else OnReceived?.Invoke();
    }
}
