using UnityEngine;

/// <summary>Native app information: the app version is the build version shipped in Resources.</summary>
public static class Extras
{
	public static string GetAppVersion()
	{
		return Resources.Load<TextAsset>("build_version").text.Trim();
	}
}
