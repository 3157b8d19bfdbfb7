using UnityEngine;

public static class ScreenResolution
{
	/// <summary>Sets a 9:16 portrait resolution on the screen's height.</summary>
	public static void SetResolution_9_16()
	{
		Screen.SetResolution(Screen.height * 9 / 16, Screen.height, true);
	}
}
