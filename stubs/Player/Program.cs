// Stand-in for the Unity player: does the host's part (the data folder, the game server stand-in, the
// game's [RuntimeInitializeOnLoadMethod] methods, then the first build scene) and then runs frames and
// typed commands from stdin or a file (one a line, '#' comments), printing one line per result:
//   run [N] | call Type.Method [args...] | tap X Y | hold X Y N | swipe up|down|left|right | key K | click LABEL
//   type NAME|PATH TEXT | pause | resume | scene | objects [filter] | texts | quit
// (call reaches the newest live component of the type, the one on top that a tap would reach; a Component-typed
// call argument names the object, or a Text the component's object shows; `call Type.Method @NAME ...`
// calls the component on the object NAME; a hidden one is reached when none is live, as a button wired in the
// scene reaches it; a swipe also drags the newest live drag handler, the UI view on top, as a user's drag does)
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
	const string FirstScene = "SplashScene";  // build scene 0, which the Unity player loads itself
	static Assembly game;

	static int Main(string[] args)
	{
		Application.persistentDataPath = Environment.GetEnvironmentVariable("PELVAZO_DATA") ?? Path.Combine(Environment.CurrentDirectory, ".playerdata");
		Directory.CreateDirectory(Application.persistentDataPath);
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SERVER_URL")))
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.StandInServer.Start(int.Parse(Environment.GetEnvironmentVariable("PELVAZO_PORT") ?? "5080")));
		Console.WriteLine("server " + Environment.GetEnvironmentVariable("GAME_SERVER_URL") + ", data " + Application.persistentDataPath);

		Boot();

		var input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
		string line;
		while ((line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "" || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try { if (!Command(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))) return 0; }
			catch (Exception e) { Console.WriteLine("error: " + (e is TargetInvocationException ? e.InnerException : e).ToString().Replace("\n", "\\n")); }
		}
		Quit();
		return 0;
	}

	/// <summary>The game's [RuntimeInitializeOnLoadMethod] methods, then the first build scene.</summary>
	public static void Boot()
	{
		game = Assembly.Load("Pelvazo");
		foreach (var m in game.GetTypes().SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)))
			if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false)) { Console.WriteLine("start " + m.DeclaringType.Name + "." + m.Name); m.Invoke(null, null); }
		UnityEngine.SceneManagement.SceneManager.LoadScene(FirstScene);
	}

	static void Frames(int n) { for (var i = 0; i < n; i++) EngineLoop.RunFrame(); }

	static void Quit()
	{
		EngineLoop.SendToAll("OnApplicationQuit");
		Console.WriteLine("quit at frame " + EngineLoop.frameCount);
	}

	static bool Command(string[] w)
	{
		var rest = string.Join(" ", w.Skip(1));
		switch (w[0])
		{
			case "run":
				Frames(w.Length > 1 ? int.Parse(w[1]) : 1);
				Console.WriteLine("frame " + EngineLoop.frameCount + ", scene " + Application.loadedLevelName);
				break;
			case "call": Call(w[1], w.Skip(2).ToArray()); break;
			case "tap":
			case "hold":
				var p = new Vector2(float.Parse(w[1]), float.Parse(w[2]));
				Input.SetPointer(p, true); Frames(w[0] == "hold" ? int.Parse(w[3]) : 1);
				Input.SetPointer(p, false); Frames(1);
				Console.WriteLine((w[0] == "hold" ? "held " : "tapped ") + p + " at frame " + EngineLoop.frameCount);
				break;
			case "swipe":
				var dir = w[1] == "up" ? new Vector2(0, 1) : w[1] == "down" ? new Vector2(0, -1) : w[1] == "left" ? new Vector2(-1, 0) : w[1] == "right" ? new Vector2(1, 0) : throw new ArgumentException("swipe up|down|left|right");
				var centre = new Vector2(Screen.width / 2, Screen.height / 2);
				var view = UnityEngine.Object.FindObjectsOfType(typeof(IBeginDragHandler)).LastOrDefault();  // the UI view on top, as for a call
				Input.SetPointer(centre, true); Frames(1);
				Input.SetPointer(centre + dir * 75, true); Frames(1);
				if (view) ((IBeginDragHandler)view).OnBeginDrag(new PointerEventData { delta = dir * 75 });
				Input.SetPointer(centre + dir * 150, true); Frames(1);
				Input.SetPointer(centre + dir * 150, false); Frames(1);
				if (view && view is IEndDragHandler) ((IEndDragHandler)view).OnEndDrag(new PointerEventData { delta = dir * 75 });
				Console.WriteLine("swiped " + w[1] + " at frame " + EngineLoop.frameCount);
				break;
			case "key":
				var key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
				Input.SetKey(key, true); Frames(1);
				Input.SetKey(key, false); Frames(1);
				Console.WriteLine("key " + key + " at frame " + EngineLoop.frameCount);
				break;
			case "click":
				GUI.clicked = rest; Frames(1);
				Console.WriteLine("clicked \"" + rest + "\" at frame " + EngineLoop.frameCount);
				break;
			case "pause":
			case "resume":
				EngineLoop.SendToAll("OnApplicationPause", w[0] == "pause");
				Console.WriteLine(w[0] + "d");
				break;
			case "type":
				var field = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.InputField>().First(x => x.name == w[1] || PathOf(x.transform).EndsWith("/" + w[1]));
				field.text = string.Join(" ", w.Skip(2));
				Console.WriteLine("typed into " + PathOf(field.transform));
				break;
			case "scene": Console.WriteLine("scene " + Application.loadedLevelName); break;
			case "objects":
				foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>())
					if (PathOf(t).IndexOf(rest, StringComparison.OrdinalIgnoreCase) >= 0) Console.WriteLine(PathOf(t));
				break;
			case "texts":
				foreach (var t in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>()) Console.WriteLine(PathOf(t.transform) + ": " + t.text.Replace("\n", "\\n"));
				break;
			case "quit": Quit(); return false;
			default: Console.WriteLine("unknown command " + w[0]); break;
		}
		return true;
	}

	static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	/// <summary>A public method (or a non-public one when none is public) of the live component of that type (on the object named by a leading @NAME argument), or a static one, with the string arguments converted.</summary>
	static void Call(string target, string[] args)
	{
		var dot = target.LastIndexOf('.');
		var typeName = target.Substring(0, dot);
		var at = args.Length > 0 && args[0].StartsWith("@") ? args[0].Substring(1) : null;  // @NAME: the component on the active object of that name
		if (at != null) args = args.Skip(1).ToArray();
		var type = game.GetTypes().FirstOrDefault(t => t.FullName == typeName) ?? game.GetTypes().First(t => t.Name == typeName);
		var all = type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
			.Where(m => m.Name == target.Substring(dot + 1) && m.GetParameters().Count(x => !x.IsOptional) <= args.Length && m.GetParameters().Length >= args.Length).ToList();
		var method = all.FirstOrDefault(m => m.IsPublic) ?? all.First();
		object self = null;
		if (!method.IsStatic && (self = Target(type, at)) == null) { Console.WriteLine("no live " + type.Name); return; }
		var ps = method.GetParameters();
		var values = ps.Select((x, i) => i >= args.Length ? x.DefaultValue : Convert(args[i], x.ParameterType)).ToArray();
		var result = method.Invoke(self, values);
		Console.WriteLine("called " + type.Name + "." + method.Name + (method.ReturnType == typeof(void) ? "" : " -> " + result));
	}

	/// <summary>The newest live component of the type (or the one on the object NAME), else a hidden one in the scene, which a button wired in the scene reaches too.</summary>
	static Component Target(Type type, string at)
	{
		var live = UnityEngine.Object.FindObjectsOfType(type).Cast<Component>().ToList();
		var hidden = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).SelectMany(t => t.GetComponentsInChildren<Component>(true))
			.Where(c => type.IsInstanceOfType(c) && !c.gameObject.activeInHierarchy).ToList();
		return at != null ? live.Concat(hidden).FirstOrDefault(c => c.name == at) : live.LastOrDefault() ?? hidden.LastOrDefault();
	}

	/// <summary>A Component-typed argument names the live component of that type: on the active object of that name, else the one whose object or a descendant shows a Text containing it.</summary>
	static object Convert(string s, Type t)
	{
		if (typeof(Component).IsAssignableFrom(t))
		{
			var live = UnityEngine.Object.FindObjectsOfType(t).Cast<Component>().ToList();
			return live.FirstOrDefault(c => c.name == s) ?? live.FirstOrDefault(c => c.GetComponentsInChildren<UnityEngine.UI.Text>().Any(x => x.text.Contains(s)));
		}
		if (t.IsEnum) return Enum.Parse(t, s, true);
		return t == typeof(string) ? s : System.Convert.ChangeType(s, t, System.Globalization.CultureInfo.InvariantCulture);
	}
}
