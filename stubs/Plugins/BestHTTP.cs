// Stand-in for BestHTTP (HTTPManager, HTTPRequest, HTTPResponse) over one static HttpClient. The URL goes through
// UnityEngine.EngineLoop.MapUrl; the callback always arrives later on the frame loop (EngineLoop.Post).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
	public enum HTTPMethods { Get, Post }

	/// <summary>
	/// BestHTTP also has Queued and ConnectionTimedOut. Here a request goes straight to Processing,
	/// and any timeout ends as TimedOut.
	/// </summary>
	public enum HTTPRequestStates { Initial, Processing, Finished, Error, Aborted, TimedOut }

	public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

	public static class HTTPManager
	{
		/// <summary>
		/// Nothing in this stub reads these four settings. The shared client never keeps cookies,
		/// caches nothing and has no per-server connection limit, whereas BestHTTP applies each of
		/// these settings.
		/// </summary>
		public static bool IsCachingDisabled;
		public static bool IsCookiesEnabled = true;
		public static bool KeepAliveDefaultValue = true;
		public static byte MaxConnectionPerServer = 4;

		internal static readonly HttpClient Client = new HttpClient(new HttpClientHandler { UseCookies = false }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
	}

	public class HTTPRequest
	{
		public byte[] RawData;
		public TimeSpan Timeout = TimeSpan.FromSeconds(60);
		public HTTPRequestStates State { get; private set; }
		public Exception Exception { get; private set; }

		readonly Uri uri;
		readonly HTTPMethods method;
		readonly OnRequestFinishedDelegate callback;

		readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
		CancellationTokenSource cancel;
		bool aborted;

		public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
		{
			this.uri = uri;
			method = methodType;
			this.callback = callback;
		}

		public void AddHeader(string name, string value) { headers.Add(new KeyValuePair<string, string>(name, value)); }

		public HTTPRequest Send()
		{
			State = HTTPRequestStates.Processing;
			cancel = new CancellationTokenSource(Timeout);
			var url = EngineLoop.MapUrl(uri.AbsoluteUri);
			// Only this machine is called: with GAME_SERVER_URL unset, a host the game names is unreachable.
			if (url == uri.AbsoluteUri && !uri.IsLoopback)
			{
				EngineLoop.Post(() => Finish(null, new HttpRequestException("No route to " + uri.Host + " (GAME_SERVER_URL is not set)")));
				return this;
			}
			var msg = new HttpRequestMessage(new HttpMethod(method.ToString().ToUpperInvariant()), url);
			if (RawData != null) msg.Content = new ByteArrayContent(RawData);
			foreach (var h in headers)
			{
				if (msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
				if (msg.Content == null) msg.Content = new ByteArrayContent(new byte[0]);
				msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			EngineLoop.Track(Task.Run(() => Run(msg, cancel.Token)));
			return this;
		}

		async Task Run(HttpRequestMessage msg, CancellationToken token)
		{
			HTTPResponse response = null;
			Exception error = null;
			try
			{
				using (var res = await HTTPManager.Client.SendAsync(msg, token))
					response = new HTTPResponse((int)res.StatusCode, await res.Content.ReadAsByteArrayAsync(token));
			}
			catch (Exception e) { error = e; }
			EngineLoop.Post(() => Finish(response, error));
		}

		void Finish(HTTPResponse response, Exception error)
		{
			if (aborted) { State = HTTPRequestStates.Aborted; response = null; }
			else if (error is OperationCanceledException) State = HTTPRequestStates.TimedOut;
			else if (error != null) { State = HTTPRequestStates.Error; Exception = error; }
			else State = HTTPRequestStates.Finished;
			if (callback != null) callback(this, response);
		}

		/// <summary>The callback still comes, on the frame loop, with State Aborted and no response.</summary>
		public void Abort()
		{
			if (cancel == null || aborted || State != HTTPRequestStates.Processing) return;
			aborted = true;
			cancel.Cancel();
		}
	}

	public class HTTPResponse
	{
		public int StatusCode { get; private set; }
		public byte[] Data { get; private set; }
		public bool IsSuccess { get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; } }
		public string DataAsText { get { return Data == null ? null : System.Text.Encoding.UTF8.GetString(Data); } }

		internal HTTPResponse(int statusCode, byte[] data)
		{
			StatusCode = statusCode;
			Data = data;
		}
	}
}
