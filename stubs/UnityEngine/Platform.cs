// Stand-in for the device side of Unity: Screen, SleepTimeout, Application, SystemInfo, Handheld, Caching,
// AndroidJavaClass/AndroidJavaObject (no Java here: a static call is printed, the rest do nothing),
// GUI.Button (the player "clicks" a label for a frame).
using System;

namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 720;
		public static int height { get; private set; } = 1280;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Application
	{
		/// <summary>Set by the player (PELVAZO_DATA).</summary>
		public static string persistentDataPath { get; set; } = System.IO.Path.Combine(Environment.CurrentDirectory, ".playerdata");
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static bool isPlaying { get { return true; } }
		public static string version { get { return "1.0"; } }
		public static string loadedLevelName { get { return Lifecycle.sceneName; } }
		public static void LoadLevel(string name) { SceneManagement.SceneManager.LoadScene(name); }
		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
	}

	public static class SystemInfo
	{
		public static bool supportsVibration { get { return false; } }
		public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
		public static string deviceModel { get { return "Player stand-in"; } }
	}

	public static class Handheld
	{
		public static void Vibrate() { }
	}

	public static class Caching
	{
		/// <summary>The stand-in's bundle cache is Application.persistentDataPath/AssetBundles (where AssetBundleManager keeps them).</summary>
		public static bool CleanCache()
		{
			var dir = System.IO.Path.Combine(Application.persistentDataPath, "AssetBundles");
			if (System.IO.Directory.Exists(dir)) System.IO.Directory.Delete(dir, true);
			return true;
		}
	}

	public class AndroidJavaObject : IDisposable
	{
		readonly string className;
		public AndroidJavaObject(string className, params object[] args) { this.className = className; }
		public T GetStatic<T>(string fieldName) { return default(T); }
		public void CallStatic(string methodName, params object[] args)
		{
			Console.WriteLine("[AndroidJava] " + className + "." + methodName + "(" + string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())) + ")");
		}
		public void Call(string methodName, params object[] args) { }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class GUI
	{
		/// <summary>The label the player clicks; GUI.Button with it answers true during that frame's OnGUI.</summary>
		public static string clicked { get; set; }
		public static bool Button(Rect position, string text) { return text == clicked; }
	}
}
