// Stand-in for UnityEngine.WWW (a GET over HttpClient on a background thread, the URL mapped by
// EngineLoop.MapUrl; yield it in a coroutine) and AssetBundle (a bundle file is a zip of a folder of
// src/AssetBundles: .json/.txt/.bytes entries are text assets, matched by name without extension,
// case-insensitive, optionally with a path; any other asset is a blank placeholder named after it, and a
// .json entry asked for as another type is that placeholder overwritten from the JSON by JsonUtility;
// an <asset>.prefab.json entry describes the prefab placeholder, see Placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool done;
		byte[] data = new byte[0];
		string err;

		public WWW(string url)
		{
			this.url = url;
			EngineLoop.Track(Task.Run(async () =>
			{
				try
				{
					using (var resp = await client.GetAsync(EngineLoop.MapUrl(url)))
					{
						data = await resp.Content.ReadAsByteArrayAsync();
						if (!resp.IsSuccessStatusCode) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
					}
				}
				catch (Exception e) { err = e.Message; }
				done = true;
			}));
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public float progress { get { return done ? 1 : 0; } }
		public string error { get { return done ? err : null; } }
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public Texture2D textureNonReadable { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
		public Texture2D texture { get { return textureNonReadable; } }
		public override bool keepWaiting { get { return !done; } }
		/// <summary>
		/// Does nothing here, while Unity's Dispose aborts a running download and frees its data;
		/// the background task still finishes and sets done.
		/// </summary>
		public void Dispose() { }
	}

	public class AssetBundle : Object
	{
		static readonly string[] textExtensions = { ".json", ".txt", ".bytes" };
		readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();

		public static AssetBundle LoadFromMemory(byte[] binary)
		{
			try
			{
				var ab = new AssetBundle();
				using (var zip = new ZipArchive(new MemoryStream(binary)))
					foreach (var e in zip.Entries.Where(e => !e.FullName.EndsWith("/")))
						using (var s = e.Open()) { var ms = new MemoryStream(); s.CopyTo(ms); ab.entries[e.FullName.Replace('\\', '/')] = ms.ToArray(); }
				return ab;
			}
			catch (InvalidDataException) { return null; }
		}

		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path)) return null;
			var ab = LoadFromMemory(File.ReadAllBytes(path));
			if (ab != null) ab.name = Path.GetFileNameWithoutExtension(path);
			return ab;
		}

		string Entry(string name, bool prefab = false)
		{
			name = name.Replace('\\', '/');
			return entries.Keys.Where(k => IsPrefab(k) == prefab).Select(k => prefab ? k.Substring(0, k.Length - ".prefab.json".Length) + ".prefab" : k).FirstOrDefault(k => string.Equals(k, name, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(Path.ChangeExtension(k, null), name, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(Path.GetFileNameWithoutExtension(k), Path.GetFileNameWithoutExtension(name), StringComparison.OrdinalIgnoreCase) && !name.Contains("/"));
		}

		static bool IsText(string entry) { return textExtensions.Contains(Path.GetExtension(entry).ToLowerInvariant()) && !IsPrefab(entry); }
		static bool IsPrefab(string entry) { return entry.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase); }

		public bool Contains(string name) { return Entry(name) != null; }
		public string[] GetAllAssetNames() { return entries.Keys.Select(k => k.ToLowerInvariant()).ToArray(); }

		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(Object)); }
		public Object LoadAsset(string name, Type type)
		{
			var entry = Entry(name);
			if (entry != null && IsText(entry)) return Load(entry, type);
			if (type.IsAssignableFrom(typeof(TextAsset)) && type != typeof(Object)) return null;
			var prefab = Entry(name, true);
			return Placeholders.Asset("AssetBundle/" + this.name + "/" + Path.GetFileNameWithoutExtension(name), type == typeof(Object) ? typeof(GameObject) : type,
				prefab == null ? null : Encoding.UTF8.GetString(entries[prefab + ".json"]));
		}

		Object Load(string entry, Type type)
		{
			var assetName = Path.GetFileNameWithoutExtension(entry);
			if (type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(entries[entry]) { name = assetName };
			var o = Placeholders.Asset("AssetBundle/" + name + "/" + assetName, type);
			if (o != null && entry.EndsWith(".json", StringComparison.OrdinalIgnoreCase)) JsonUtility.FromJsonOverwrite(new TextAsset(entries[entry]).text, o);
			return o;
		}

		public T[] LoadAllAssets<T>() where T : Object { return LoadAllAssets(typeof(T)).Cast<T>().ToArray(); }
		public Object[] LoadAllAssets() { return LoadAllAssets(typeof(Object)); }
		public Object[] LoadAllAssets(Type type)
		{
			return entries.Keys.Where(e => IsText(e) && (type.IsAssignableFrom(typeof(TextAsset)) || e.EndsWith(".json", StringComparison.OrdinalIgnoreCase)))
				.Select(e => Load(e, type)).Where(o => o != null).ToArray();
		}

		/// <summary>
		/// Does nothing, unlike Unity, which frees the bundle and, when the argument is true, also
		/// destroys the objects loaded from it; the entries stay readable here.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
