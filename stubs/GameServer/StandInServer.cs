// Stand-in for the game server: answers the game's API paths, assets.json, the bundles and web pages
// from in-memory state, on 127.0.0.1 only. This file: the HTTP plumbing, routing and the reply envelope.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using D = System.Collections.Generic.Dictionary<string, object>;

namespace GameServer
{
	public static class StandInServer
	{
		static HttpListener listener;
		static readonly object gate = new object();
		static readonly Dictionary<string, (int code, string message)> answerNext = new Dictionary<string, (int, string)>();
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		/// <summary>Starts listening on http://127.0.0.1:{port}/ (0: a free port) and returns that base URL.</summary>
		public static string Start(int port = 0)
		{
			Stop();
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			string url = "http://127.0.0.1:" + port;
			lock (gate) { Api.Reset(); answerNext.Clear(); }
			var l = new HttpListener();
			l.Prefixes.Add(url + "/");
			l.Start();
			listener = l;
			new Thread(() => Loop(l)) { IsBackground = true, Name = "GameServer" }.Start();
			return url;
		}

		public static void Stop()
		{
			if (listener != null) listener.Close();
			listener = null;
		}

		// Test-only switches (nothing in the game or the player calls them).

		/// <summary>Every login token issued so far becomes unknown, so the next call answers 401.</summary>
		internal static void ExpireTokens() { lock (gate) Api.tokens.Clear(); }

		/// <summary>The next call of this API path answers this res_code (for 301, 302, 502, 503, 5xx, which no input gives).</summary>
		internal static void AnswerNext(string path, int code, string message) { lock (gate) answerNext[path] = (code, message); }

		static void Loop(HttpListener l)
		{
			while (l.IsListening)
			{
				HttpListenerContext ctx;
				try { ctx = l.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
			}
		}

		static void Handle(HttpListenerContext ctx)
		{
			var req = ctx.Request;
			string path = req.Url.AbsolutePath, type = "text/html; charset=utf-8", shown;
			int status = 200;
			byte[] body;
			try
			{
				string text = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
				lock (gate)
				{
					if (path.StartsWith("/assetbundle/"))
					{
						(status, type, body) = Files.Asset(path);
						shown = status.ToString();
					}
					else if (path.StartsWith("/api") && !path.StartsWith("/apiWebView/"))
					{
						int code = Reply(path, text, out body);
						type = "application/json; charset=utf-8";
						shown = code.ToString();
					}
					else if (path.EndsWith(".png"))
					{
						body = Files.Png(499, 499);
						type = "image/png";
						shown = "200";
					}
					else
					{
						(status, body) = Files.Page(path);
						shown = status.ToString();
					}
				}
			}
			catch (Exception e)
			{
				Console.WriteLine("server: " + e);
				status = 500;
				body = Encoding.UTF8.GetBytes("server error");
				shown = "500";
			}
			Console.WriteLine("server: " + req.HttpMethod + " " + path + " " + shown);
			try
			{
				ctx.Response.StatusCode = status;
				ctx.Response.ContentType = type;
				ctx.Response.ContentLength64 = body.Length;
				ctx.Response.OutputStream.Write(body, 0, body.Length);
				ctx.Response.Close();
			}
			catch (Exception) { }
		}

		/// <summary>The envelope: {res_code, res_message, res_time, res_data:{user_status, maintenance, data}}; returns res_code.</summary>
		static int Reply(string path, string text, out byte[] body)
		{
			int code = 200;
			string message = "";
			object data = null;
			User user = null;
			(int code, string message) forced;
			if (answerNext.Remove(path, out forced))
			{
				(code, message) = forced;
				data = new D { ["url"] = Api.seed.S("store_url") };
			}
			else
			{
				try { data = Api.Call(path, Parse(text), out user); }
				catch (Answer a) { code = a.code; message = a.Message; }
			}
			var resData = new D { ["data"] = data ?? new D() };
			if (user != null) resData["user_status"] = Api.Status(user);
			var n = Api.seed.Get("maintenance") as D;
			if (n != null) resData["maintenance"] = n;
			var env = new D { ["res_code"] = code, ["res_message"] = message, ["res_time"] = Api.Time(DateTime.Now), ["res_data"] = resData };
			body = JsonSerializer.SerializeToUtf8Bytes<object>(env, json);
			return code;
		}

		static D Parse(string text)
		{
			if (string.IsNullOrWhiteSpace(text) || !text.TrimStart().StartsWith("{")) return new D();
			return (D)Plain(JsonDocument.Parse(text).RootElement);
		}

		/// <summary>JSON as plain objects: D, List&lt;object&gt;, string, long, double, bool, null.</summary>
		internal static object Plain(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var d = new D();
					foreach (var p in e.EnumerateObject()) d[p.Name] = Plain(p.Value);
					return d;
				case JsonValueKind.Array:
					var l = new List<object>();
					foreach (var x in e.EnumerateArray()) l.Add(Plain(x));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out long v) ? v : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}

	/// <summary>An error answer: the envelope's res_code and res_message.</summary>
	class Answer : Exception
	{
		public readonly int code;
		public Answer(int code, string message) : base(message) { this.code = code; }
	}

	static class DictExtensions
	{
		public static object Get(this D d, string key) { object v; return d != null && d.TryGetValue(key, out v) ? v : null; }
		public static string S(this D d, string key) { var v = d.Get(key); return v == null ? null : Convert.ToString(v); }
		public static int I(this D d, string key)
		{
			var v = d.Get(key);
			int i;
			return v is string s ? (int.TryParse(s, out i) ? i : 0) : v == null || v is bool ? 0 : Convert.ToInt32(v);
		}
		public static List<D> L(this D d, string key)
		{
			var l = new List<D>();
			if (d.Get(key) is List<object> items) foreach (var x in items) l.Add((D)x);
			return l;
		}
	}
}
