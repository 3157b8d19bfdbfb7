using System;
using System.Collections;
using System.IO;
using System.Net.Http;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Ui;
using Pelvazo.Title.Ui;
using UnityEngine;
using Xunit;

/// <summary>
/// The resource update (UpdateResourcesPanel → AssetBundleManager) against the server stand-in's
/// assets.json and bundles, into a fresh data folder.
/// </summary>
public class AssetUpdateTests : GameWorld
{
	readonly IDictionary assetsJson;

	public AssetUpdateTests()
	{
		// The request blocks on Result, so the document is read before StartApp runs the first
		// frame.
		assetsJson = MiniJSON.Json.Deserialize(new HttpClient().GetStringAsync(server + "/assetbundle/1_0_0/Android/assets.json").Result) as IDictionary;
		StartApp();
	}

	/// <summary>The panel for target "assets", up to the size confirmation.</summary>
	static UpdateResourcesPanel CheckAssets()
	{
		var panel = UpdateResourcesPanel.Create("assets");
		RunUntil(() => UnityEngine.Object.FindObjectOfType<UpdateResourcesDialog>() != null);
		return panel;
	}

	[Fact]
	public void FailedDownloadKeepsTheVersionAndRetryDownloadsAgain()
	{
		var panel = CheckAssets();
		// Nothing is reported after the failure.
		bool progressAfterError = false;
		// The flag is set by any progress report made while an alert dialog exists, so one late
		// report after the failure fails the test.
		Action<int> watch = p => progressAfterError |= UnityEngine.Object.FindObjectOfType<UiAlertDialog>() != null;
		panel.UpdateProgress += watch;
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9");
		UnityEngine.Object.FindObjectOfType<UpdateResourcesDialog>().OnStartDownload();
		RunUntil(() => UnityEngine.Object.FindObjectOfType<UiAlertDialog>() != null);

		Assert.False(panel.IsDownloadFinished);
		Assert.False(PlayerPrefs.HasKey("RES_VERSION_assets"));
		Assert.False(progressAfterError);
		panel.UpdateProgress -= watch;

		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server);
		UnityEngine.Object.FindObjectOfType<UiAlertDialog>().OnPositiveButton();
		RunUntil(() => panel.IsDownloadFinished);

		// The bundle names are the keys of the nested "assets" → "assets" object, and each one is
		// expected as a file under AssetBundles.
		Assert.Equal(assetsJson.GetInt("version"), PlayerPrefs.GetInt("RES_VERSION_assets"));
		Assert.Equal("100%", panel.per.text);
		foreach (string bundle in assetsJson.GetDictionary("assets").GetDictionary("assets").Keys)
			Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "AssetBundles", bundle)), bundle);
	}

	[Fact]
	public void BundleLoadAskedInTheFrameThePanelClosesStillCallsBack()
	{
		var panel = CheckAssets();
		bool answered = false;
		AssetBundleManager.LoadAssetBundle("assets/game/prefab/character/risa", (AssetBundle ab, string error) => answered = true);
		UnityEngine.Object.Destroy(panel.gameObject);
		RunUntil(() => answered);
	}
}
