using System;
using UnityEngine;

/// <summary>A device id made once and kept in PlayerPrefs.</summary>
public static class GetUniqueID
{
	const string KEY = "UNIQUE_ID";

	public static string getDeviceID()
	{
		string id = PlayerPrefs.GetString(KEY, string.Empty);
		if (string.IsNullOrEmpty(id))
		{
			id = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(KEY, id);
			PlayerPrefs.Save();
		}
		return id;
	}
}
