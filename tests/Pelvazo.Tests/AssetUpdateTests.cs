using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using System.Threading;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Ui;
using Pelvazo.Title.Ui;
using UnityEngine;
using Xunit;

/// <summary>
/// The resource update (UpdateResourcesPanel → AssetBundleManager) against the server stand-in's
/// assets.json and bundles, into a fresh data folder.
/// </summary>
public class AssetUpdateTests : IDisposable
{
	readonly string server;
	readonly IDictionary assetsJson;

	public AssetUpdateTests()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "pelvazo-assets-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		server = GameServer.StandInServer.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server);
		assetsJson = MiniJSON.Json.Deserialize(new HttpClient().GetStringAsync(server + "/assetbundle/1_0_0/Android/assets.json").Result) as IDictionary;
		var app = AppManager.Instance;
		EngineLoop.RunFrame();
	}

	public void Dispose()
	{
		GameServer.StandInServer.Stop();
		EngineLoop.Reset();
		AssetBundleManager.Unload(true);
		Directory.Delete(Application.persistentDataPath, true);
	}

	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(2);
		}
		Assert.True(done());
	}

	/// <summary>The panel for target "assets", up to the size confirmation.</summary>
	static UpdateResourcesPanel CheckAssets()
	{
		var panel = UpdateResourcesPanel.Create("assets");
		RunUntil(() => UnityEngine.Object.FindObjectOfType<UpdateResourcesDialog>() != null);
		return panel;
	}

	void AssertDownloaded(UpdateResourcesPanel panel)
	{
		Assert.Equal(assetsJson.GetInt("version"), PlayerPrefs.GetInt("RES_VERSION_assets"));
		Assert.Equal("100%", panel.per.text);
		foreach (string bundle in assetsJson.GetDictionary("assets").GetDictionary("assets").Keys)
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "AssetBundles", bundle)), bundle);
	}

	[Fact]
	public void UpdateDownloadsTheBundlesAndSavesTheVersion()
	{
		var panel = CheckAssets();
		UnityEngine.Object.FindObjectOfType<UpdateResourcesDialog>().OnStartDownload();
		RunUntil(() => panel.IsDownloadFinished);

		AssertDownloaded(panel);
	}

	[Fact]
	public void FailedDownloadKeepsTheVersionAndRetryDownloadsAgain()
	{
		var panel = CheckAssets();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9");
		UnityEngine.Object.FindObjectOfType<UpdateResourcesDialog>().OnStartDownload();
		RunUntil(() => UnityEngine.Object.FindObjectOfType<UiAlertDialog>() != null);

		Assert.False(panel.IsDownloadFinished);
		Assert.False(PlayerPrefs.HasKey("RES_VERSION_assets"));

		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server);
		UnityEngine.Object.FindObjectOfType<UiAlertDialog>().OnPositiveButton();
		RunUntil(() => panel.IsDownloadFinished);

		AssertDownloaded(panel);
	}
}
