using System.Collections.Generic;
using UnityEngine;

/// <summary>Small device and parsing helpers.</summary>
public static class csAssistFunc
{
	public static Dictionary<string, string> GetSysInfo()
	{
		var info = new Dictionary<string, string>();
		info["operatingSystem"] = SystemInfo.operatingSystem;
		info["deviceModel"] = SystemInfo.deviceModel;
		return info;
	}

	/// <summary>The value, or "" when the key is missing.</summary>
	public static string getSafeObject(Dictionary<string, string> dic, string key)
	{
		string value;
		return dic != null && dic.TryGetValue(key, out value) && value != null ? value : string.Empty;
	}

	/// <summary>The number, or 0 when the text is not one.</summary>
	public static int ToInt(string s)
	{
		int value;
		return int.TryParse(s, out value) ? value : 0;
	}
}
