// Stand-in for the game server's asset host and web pages: assets.json, the platform manifest and the
// bundles built from src/AssetBundles (each folder holding files is one bundle, named by its path there,
// served as a zip of its files), the web-view pages of seed.json, and plain images for the media host.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using D = System.Collections.Generic.Dictionary<string, object>;

namespace GameServer
{
	static class Files
	{
		/// <summary>src/: env PELVAZO_SRC, or the first folder up from the app or the current directory holding src/Pelvazo.csproj.</summary>
		internal static string SrcDir()
		{
			var env = Environment.GetEnvironmentVariable("PELVAZO_SRC");
			if (!string.IsNullOrEmpty(env)) return env;
			foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
				for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (File.Exists(Path.Combine(d.FullName, "src", "Pelvazo.csproj"))) return Path.Combine(d.FullName, "src");
			return null;
		}

		/// <summary>Bundle name (folder path under AssetBundles, with '/') to folder.</summary>
		static SortedDictionary<string, string> Bundles()
		{
			var bundles = new SortedDictionary<string, string>(StringComparer.Ordinal);
			var src = SrcDir();
			var root = src == null ? null : Path.Combine(src, "AssetBundles");
			if (root == null || !Directory.Exists(root)) return bundles;
			foreach (var dir in Directory.GetDirectories(root, "*", SearchOption.AllDirectories))
				if (Directory.GetFiles(dir).Length > 0) bundles[Path.GetRelativePath(root, dir).Replace('\\', '/')] = dir;
			return bundles;
		}

		/// <summary>The folder's files as a zip, the same bytes for the same files (fixed entry times, sorted).</summary>
		static byte[] Zip(string dir)
		{
			var ms = new MemoryStream();
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
				foreach (var f in Directory.GetFiles(dir).OrderBy(x => x, StringComparer.Ordinal))
				{
					var entry = zip.CreateEntry(Path.GetFileName(f), CompressionLevel.Optimal);
					entry.LastWriteTime = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
					using (var s = entry.Open()) s.Write(File.ReadAllBytes(f));
				}
			return ms.ToArray();
		}

		internal static uint Crc32(byte[] data, int start = 0, int count = -1)
		{
			uint c = 0xFFFFFFFF;
			for (int i = start; i < (count < 0 ? data.Length : start + count); i++)
			{
				c ^= data[i];
				for (int k = 0; k < 8; k++) c = (c >> 1) ^ (0xEDB88320 & (0 - (c & 1)));
			}
			return ~c;
		}

		/// <summary>The download group ("target") a bundle belongs to: seed asset_targets, else "chapter_N" for names ending in _N, else "assets".</summary>
		static string Target(string bundle)
		{
			foreach (var kv in (D)Api.seed["asset_targets"])
				if (((List<object>)kv.Value).Contains(bundle)) return kv.Key;
			var m = Regex.Match(bundle, "_(\\d+)$");
			return m.Success ? "chapter_" + m.Groups[1].Value : "assets";
		}

		/// <summary>GET/POST /assetbundle/&lt;appver&gt;/&lt;platform&gt;/(assets.json | &lt;platform&gt; | &lt;bundle&gt;).</summary>
		internal static (int, string, byte[]) Asset(string path)
		{
			var parts = path.Split('/', 5);
			if (parts.Length < 5) return (404, "text/plain", Encoding.UTF8.GetBytes("not found"));
			string platform = parts[3], name = Uri.UnescapeDataString(parts[4]);
			var bundles = Bundles();
			if (name == "assets.json" || name == platform)
			{
				var assets = new D();
				var manifest = new D();
				uint version = 0;
				long bytes = 0;
				foreach (var b in bundles)
				{
					var zip = Zip(b.Value);
					uint crc = Crc32(zip);
					version = Crc32(Encoding.UTF8.GetBytes(version + b.Key + crc));
					bytes += zip.Length;
					string target = Target(b.Key);
					if (!assets.ContainsKey(target)) assets[target] = new D();
					((D)assets[target])[b.Key] = new D { ["bytes"] = zip.Length.ToString(), ["crc"] = crc.ToString() };
					manifest[b.Key] = new D { ["crc"] = crc, ["size"] = zip.Length, ["hash"] = Convert.ToHexStringLower(MD5.HashData(zip)) };
				}
				object answer = name == "assets.json"
					? new D { ["version"] = bundles.Count == 0 ? 0 : (int)(version & 0x7FFFFFFF) | 1, ["bytes"] = bytes, ["assets"] = assets }
					: new D { ["bundles"] = manifest };
				return (200, "application/json", JsonSerializer.SerializeToUtf8Bytes(answer));
			}
			string dir;
			if (!bundles.TryGetValue(name, out dir)) return (404, "text/plain", Encoding.UTF8.GetBytes("no bundle " + name));
			return (200, "application/zip", Zip(dir));
		}

		/// <summary>The web-view pages of seed.json ("pages"; news at /apiWebView/news/&lt;id&gt;), each with a &lt;title&gt;.</summary>
		internal static (int, byte[]) Page(string path)
		{
			string title = null, body = null;
			var page = ((D)Api.seed["pages"]).Get(path) as D;
			var news = Api.seed.L("news").Find(n => path == "/apiWebView/news/" + n.I("id"));
			if (page != null) { title = page.S("title"); body = WebUtility.HtmlEncode(page.S("body")); }
			if (news != null) { title = news.S("title"); body = WebUtility.HtmlEncode(news.S("body")); }
			if (path == "/apiWebView/noticeList")
				body += string.Concat(Api.seed.L("news").Select(n => "<p><a href=\"/apiWebView/news/" + n.I("id") + "\">" + WebUtility.HtmlEncode(n.S("title")) + "</a></p>"));
			int status = title == null ? 404 : 200;
			if (title == null) { title = "Not Found"; body = WebUtility.HtmlEncode(path); }
			var html = "<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + WebUtility.HtmlEncode(title) + "</title></head><body><h1>"
				+ WebUtility.HtmlEncode(title) + "</h1><div>" + body + "</div></body></html>";
			return (status, Encoding.UTF8.GetBytes(html));
		}

		/// <summary>A plain grey PNG (the media host's memo and papemero pictures).</summary>
		internal static byte[] Png(int width, int height)
		{
			var raw = new byte[(width + 1) * height];
			for (int i = 0; i < raw.Length; i++) raw[i] = (byte)(i % (width + 1) == 0 ? 0 : 0xC0);
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
			var header = new byte[13];
			BigEndian(header, 0, (uint)width);
			BigEndian(header, 4, (uint)height);
			header[8] = 8; // 8-bit greyscale
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", z.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			var c = new byte[12 + data.Length];
			BigEndian(c, 0, (uint)data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, c, 4);
			data.CopyTo(c, 8);
			BigEndian(c, 8 + data.Length, Crc32(c, 4, 4 + data.Length));
			s.Write(c);
		}
	}
}
