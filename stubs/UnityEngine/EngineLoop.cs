// Stand-in only (not a Unity API): the one frame loop that the player stand-in drives.
// Plug-in replacements hook in here: DOTween and UniRx advance on Tick, HTTP callbacks arrive through Post.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class EngineLoop
	{
		static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();

		/// <summary>Raised once a frame, after the behaviours' Update and the coroutines (DOTween, UniRx timers).</summary>
		public static event Action Tick;

		/// <summary>Raised by Reset, so plug-ins drop their own state (tweens, timers).</summary>
		public static event Action Resetting;

		/// <summary>Thread-safe: runs the action on the game's thread at the start of the next frame.</summary>
		public static void Post(Action action) { posted.Enqueue(action); }

		static readonly List<Task> inFlight = new List<Task>();

		/// <summary>
		/// Network work in flight (HTTP, WWW): the next frame waits for it, so its answer arrives on that frame
		/// and runs are repeatable whatever the machine's speed.
		/// </summary>
		public static void Track(Task task) { lock (inFlight) inFlight.Add(task); }

		static void WaitInFlight()
		{
			Task[] tasks;
			lock (inFlight) { tasks = inFlight.ToArray(); inFlight.Clear(); }
			try { Task.WaitAll(tasks, 30000); } catch (AggregateException) { }
		}

		/// <summary>
		/// GAME_SERVER_URL (e.g. http://127.0.0.1:5080) points every request for the hosts the game names at
		/// this machine, keeping the path and query. Unset, or for a loopback URL, the URL is kept.
		/// </summary>
		public static string MapUrl(string url)
		{
			var target = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
			Uri uri;
			if (string.IsNullOrEmpty(target) || !Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.IsLoopback) return url;
			return target.TrimEnd('/') + uri.PathAndQuery;
		}

		/// <summary>Frames run so far (the current frame's number while it runs).</summary>
		public static int frameCount { get; private set; }

		/// <summary>
		/// One frame: posted actions, a pending scene load, this frame's Input, Start (before a behaviour's first
		/// Update), Update, coroutines, Tick, OnGUI, WaitForEndOfFrame coroutines, then Destroy with OnDestroy.
		/// </summary>
		public static void RunFrame()
		{
			frameCount++;
			Time.time = (frameCount - 1) * Time.deltaTime;
			WaitInFlight();
			RunPosted();
			Lifecycle.LoadPending();
			Input.BeginFrame();
			Lifecycle.Update();
			Coroutines.Run(false);
			RaiseTick();
			Lifecycle.Each("OnGUI");
			GUI.clicked = null;
			Coroutines.Run(true);
			Lifecycle.DestroyPending();
		}

		/// <summary>Sends a message (e.g. OnApplicationPause with true, OnApplicationQuit) to every active behaviour, as the player does.</summary>
		public static void SendToAll(string methodName, params object[] args) { Lifecycle.SendToAll(methodName, args); }

		/// <summary>Ends every object (DontDestroyOnLoad ones too), raises Resetting and clears the scene state; tests call it between runs.</summary>
		public static void Reset()
		{
			Lifecycle.Reset();
			Coroutines.Clear();
			RaiseResetting();
			WaitInFlight();
			Action a;
			while (posted.TryDequeue(out a)) { }
			frameCount = 0;
			Time.time = 0;
			Input.Clear();
			GUI.clicked = null;
			Placeholders.Clear();
			PlayerPrefs.Unload();
		}

		internal static void RunPosted()
		{
			Action a;
			while (posted.TryDequeue(out a)) a();
		}

		internal static void RaiseTick() { var t = Tick; if (t != null) t(); }

		internal static void RaiseResetting() { var r = Resetting; if (r != null) r(); }
	}
}
