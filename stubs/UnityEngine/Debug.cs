// Stand-in for UnityEngine.Debug and Debug.logger: one line per message on standard output,
// silenced (as in Unity) while logger.logEnabled is false.
using System;

namespace UnityEngine
{
	public interface ILogger
	{
		bool logEnabled { get; set; }
		void Log(object message);
	}

	public static class Debug
	{
		sealed class Logger : ILogger
		{
			public bool logEnabled { get; set; } = true;
			public void Log(object message) { Write("Log", message); }
		}

		public static ILogger logger { get; } = new Logger();

		static void Write(string kind, object message)
		{
			if (logger.logEnabled) Console.WriteLine("[" + kind + "] " + (message == null ? "Null" : message.ToString().Replace("\n", "\\n")));
		}

		public static void Log(object message) { Write("Log", message); }
		/// <summary>
		/// The context argument is ignored here, while Unity links the console message to that
		/// object.
		/// </summary>
		public static void Log(object message, Object context) { Write("Log", message); }
		public static void LogWarning(object message) { Write("Warning", message); }
		public static void LogWarning(object message, Object context) { Write("Warning", message); }
		public static void LogError(object message) { Write("Error", message); }
		public static void LogError(object message, Object context) { Write("Error", message); }
		public static void LogException(Exception exception) { Write("Exception", exception); }
	}
}
