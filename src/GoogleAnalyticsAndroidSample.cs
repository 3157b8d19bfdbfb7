/*
 * Test component that initializes the Android manager with the inspector-set key on Start, then
 * draws buttons that send a timestamped screen name or event.
 */
using System;
using UnityEngine;

public class GoogleAnalyticsAndroidSample : MonoBehaviour {
    public string androidKey = string.Empty;

    private void Start() {
        GoogleAnalyticsAndroidManager.Init(androidKey);
    }

    private void OnGUI() {
        if (GUI.Button(new Rect(0, 0, 100, 100), "SC")) {
            GoogleAnalyticsAndroidManager.SendScreenName(" TEST ANDROID " + DateTime.Now.ToString());
        }
        if (GUI.Button(new Rect(0, 150, 100, 100), "EV")) {
            GoogleAnalyticsAndroidManager.SendEvent("test category", " action", " TEST ANDROID " + DateTime.Now.ToString());
        }
        if (GUI.Button(new Rect(150, 150, 100, 100), "INI")) {
            // Running Init again also sends its initialization event again.
            GoogleAnalyticsAndroidManager.Init(androidKey);
        }
    }
}
