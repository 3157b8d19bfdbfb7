// Stand-in for UnityEngine.SceneManagement: a scene is the root object made for its component
// (the class carrying [Scene(name = ...)] or named after the scene), built from its description when there
// is one (see Placeholders); loading happens at the next frame's start.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
	}

	public static class SceneManager
	{
		public static void LoadScene(string sceneName) { Lifecycle.LoadScene(sceneName); }
		public static Scene GetActiveScene() { return new Scene { name = Lifecycle.sceneName }; }
	}
}
