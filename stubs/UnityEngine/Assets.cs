// Stand-in for UnityEngine.TextAsset, ScriptableObject and Resources: text assets come from src/Resources
// (<path>.txt/.json/.bytes); anything else asked for is a blank placeholder (see Placeholders), a prefab
// built from <path>.prefab.json when there is one.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public string text { get { return new UTF8Encoding(false).GetString(m_bytes).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return m_bytes; } }
		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			var o = (ScriptableObject)Activator.CreateInstance(type, true);
			Lifecycle.Call(o, "Awake");
			Lifecycle.Call(o, "OnEnable");
			return o;
		}
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".txt", ".json", ".bytes" };
		static string src;

		/// <summary>The game's src folder: env PELVAZO_SRC, else the first folder up from the program or the current directory holding src/Pelvazo.csproj.</summary>
		internal static string SrcDir
		{
			get
			{
				if (src != null) return src;
				src = Environment.GetEnvironmentVariable("PELVAZO_SRC");
				foreach (var start in new[] { AppContext.BaseDirectory, Environment.CurrentDirectory })
					for (var d = new DirectoryInfo(start); src == null && d != null; d = d.Parent)
						if (File.Exists(Path.Combine(d.FullName, "src", "Pelvazo.csproj"))) src = Path.Combine(d.FullName, "src");
				return src;
			}
		}

		static TextAsset Text(string path)
		{
			if (SrcDir == null) return null;
			var file = textExtensions.Select(e => Path.Combine(SrcDir, "Resources", path + e)).FirstOrDefault(File.Exists);
			return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		/// <summary>Untyped: the text asset, or null when there is none (the type asked for is unknown).</summary>
		public static Object Load(string path) { return Text(path); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return Text(path);
			var description = SrcDir == null ? null : Path.Combine(SrcDir, "Resources", path + ".prefab.json");
			return Placeholders.Asset("Resources/" + path, systemTypeInstance, File.Exists(description) ? File.ReadAllText(description) : null);
		}

		public static T GetBuiltinResource<T>(string path) where T : Object { return (T)Placeholders.Asset("builtin/" + path, typeof(T)); }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
