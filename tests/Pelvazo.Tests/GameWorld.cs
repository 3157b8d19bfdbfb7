using System;
using System.IO;
using System.Linq;
using System.Threading;
using Pelvazo.Common.Asset;
using UnityEngine;
using Xunit;

/// <summary>
/// What the test classes share: each test gets a fresh engine world and a data folder of its own
/// (and the server stand-in, with GAME_SERVER_URL pointing at it), and runs the player's frame loop.
/// </summary>
public abstract class GameWorld : IDisposable
{
	/// <summary>The server stand-in's base URL (null without one).</summary>
	protected readonly string server;

	protected GameWorld(bool withServer = true)
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "pelvazo-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		if (!withServer) return;
		server = GameServer.StandInServer.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server);
	}

	public void Dispose()
	{
		GameServer.StandInServer.Stop();
		AssetBundleManager.Unload(true);
		EngineLoop.Reset();
		Directory.Delete(Application.persistentDataPath, true);
	}

	internal static GameServer.User Player { get { return GameServer.Api.tokens.Values.Single(); } }

	protected static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 3000 && !done(); i++)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(1);
		}
		Assert.True(done());
	}

	protected static T Send<T>(DefaultRequest<T> request)
	{
		bool done = false;
		T result = default(T);
		request.OnResult = r => { result = r; done = true; };
		request.Send();
		RunUntil(() => done);
		return result;
	}

	/// <summary>The app's first frame, as the player starts it.</summary>
	protected static void StartApp()
	{
		var app = AppManager.Instance;
		EngineLoop.RunFrame();
	}

	/// <summary>
	/// Logged in, the chapter list fetched and the bundle host set, as the title and update scenes
	/// leave it; chapter 91 seen already (no first-visit overlay).
	/// </summary>
	protected static void AtChapter91()
	{
		Send(new LoginRequest());
		Send(new GetChapterListRequest());
		AssetBundleManager.Instance.Initialize(AppManager.GetAssetBundleUrl(), 1);
		PlayerPrefs.SetInt("map_91", 1);
	}
}
