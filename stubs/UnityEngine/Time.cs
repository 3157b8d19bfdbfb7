// Stand-in for UnityEngine.Time: a fixed 1/30 s frame (the game sets targetFrameRate 30), so runs repeat.
namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get { return 1 / 30f; } }
		public static float time { get; internal set; }
		public static int frameCount { get { return EngineLoop.frameCount; } }
	}
}
