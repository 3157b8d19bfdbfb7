// Stand-in for the Adjust SDK types that src/com/adjust/sdk lacks (AdjustConfig, AdjustEvent, Adjust):
// nothing is sent; started configs and tracked events are recorded and printed.
using System;
using System.Collections.Generic;

namespace com.adjust.sdk
{
	public class AdjustConfig
	{
		public readonly string appToken;
		public readonly Enum environment;

		/// <summary>environment is an AdjustEnvironment (declared in src/com/adjust/sdk, which this assembly cannot see).</summary>
		public AdjustConfig(string appToken, Enum environment) { this.appToken = appToken; this.environment = environment; }
	}

	public class AdjustEvent
	{
		public readonly string eventToken;
		public readonly Dictionary<string, string> callbackParameters = new Dictionary<string, string>();

		public AdjustEvent(string eventToken) { this.eventToken = eventToken; }

		public void addCallbackParameter(string key, string value) { callbackParameters[key] = value; }
	}

	public static class Adjust
	{
		public static AdjustConfig Config { get; private set; }
		public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();

		static Adjust() { UnityEngine.EngineLoop.Resetting += () => { Config = null; TrackedEvents.Clear(); }; }

		public static void start(AdjustConfig adjustConfig)
		{
			Config = adjustConfig;
			Console.WriteLine("[Adjust] start " + adjustConfig.appToken + " " + adjustConfig.environment);
		}

		public static void trackEvent(AdjustEvent adjustEvent)
		{
			TrackedEvents.Add(adjustEvent);
			var p = new List<string>();
			foreach (var kv in adjustEvent.callbackParameters) p.Add(kv.Key + "=" + kv.Value);
			Console.WriteLine("[Adjust] event " + adjustEvent.eventToken + " " + string.Join(" ", p));
		}
	}
}
