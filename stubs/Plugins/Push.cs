// Stand-ins for the native push bridges: csLocalPushManager (OS local notifications: the scheduled pushes are kept
// in a list and printed) and PushNotification (remote push registration: this device has no push service, so no token).
using System;
using System.Collections.Generic;

public static class csLocalPushManager
{
	public class LocalPush
	{
		public string title, message, fireTime, ticker;
		public int id;
	}

	/// <summary>The pushes scheduled now, one per id.</summary>
	public static readonly List<LocalPush> Scheduled = new List<LocalPush>();

	static csLocalPushManager() { UnityEngine.EngineLoop.Resetting += () => Scheduled.Clear(); }

	public static void InitManager() { Console.WriteLine("[LocalPush] init"); }

	public static void SetLocalPush(string title, string message, string fireTime, int id, string ticker)
	{
		Scheduled.RemoveAll(p => p.id == id);
		Scheduled.Add(new LocalPush { title = title, message = message, fireTime = fireTime, id = id, ticker = ticker });
		Console.WriteLine("[LocalPush] set " + id + " at " + fireTime + ": " + title + " / " + message);
	}

	public static void ClearLocalPush(int id)
	{
		Scheduled.RemoveAll(p => p.id == id);
		Console.WriteLine("[LocalPush] clear " + id);
	}
}

public class PushNotification
{
	static PushNotification instance;
	public static PushNotification Instance { get { return instance ?? (instance = new PushNotification()); } }

	/// <summary>The device token; stays empty, since registration never succeeds here.</summary>
	public static string ReceiveToken = "";

	public void regist(string senderId)
	{
		Console.WriteLine("[Push] regist " + senderId + ": no push service on this device, no token");
	}
}
