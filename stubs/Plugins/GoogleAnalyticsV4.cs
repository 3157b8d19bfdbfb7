// Stand-in for the Google Analytics Plugin for Unity v4 (global GoogleAnalyticsV4): nothing is sent; hits are printed.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	static GoogleAnalyticsV4 instance;

	public static GoogleAnalyticsV4 getInstance()
	{
		if (instance == null) instance = new GameObject("GoogleAnalyticsV4").AddComponent<GoogleAnalyticsV4>();
		return instance;
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Console.WriteLine("[GA] event " + eventCategory + "/" + eventAction + "/" + eventLabel + " " + value);
	}

	public void LogScreen(string title) { Console.WriteLine("[GA] screen " + title); }
}
