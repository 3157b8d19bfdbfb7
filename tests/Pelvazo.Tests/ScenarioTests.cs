using System;
using System.IO;
using System.Linq;
using System.Threading;
using Pelvazo.Common.Asset;
using Pelvazo.Scenario.Ui;
using UnityEngine;
using Xunit;

/// <summary>
/// A story stage of chapter 91 (bundle story_chapter_91, story_103) played by ScenarioScene and
/// DialogSeq against the server stand-in, on the engine's frame loop.
/// </summary>
public class ScenarioTests : IDisposable
{
	public ScenarioTests()
	{
		EngineLoop.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "pelvazo-scenario-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Application.persistentDataPath);
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.StandInServer.Start(0));
		Send(new LoginRequest());
		Send(new GetChapterListRequest());
		Send(new GetStageListRequest(91));
		// As the title's resource update leaves it.
		AssetBundleManager.Instance.Initialize(AppManager.GetAssetBundleUrl(), 1);
		GameServer.Api.tokens.Values.Single().stages[103] = new GameServer.StageState { open = true };
		// Chapter 91 seen already (no first-view title); auto play advances on its own.
		PlayerPrefs.SetInt("map_91", 1);
		PlayerPrefs.SetInt("AUTO_PLAY", 1);
	}

	public void Dispose()
	{
		GameServer.StandInServer.Stop();
		AssetBundleManager.Unload(true);
		EngineLoop.Reset();
		Directory.Delete(Application.persistentDataPath, true);
	}

	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 3000 && !done(); i++)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(1);
		}
		Assert.True(done());
	}

	static void Send<T>(DefaultRequest<T> request)
	{
		bool done = false;
		request.OnResult = r => done = true;
		request.Send();
		RunUntil(() => done);
	}

	static string[] Lines()
	{
		return UnityEngine.Object.FindObjectsOfType<Dialog>().Select(d => d.dialogText.text).ToArray();
	}

	[Fact]
	public void StoryPlaysToItsEndAndSendsTheResult()
	{
		ScenarioScene.LoadScene(91, 103);
		RunUntil(() => UnityEngine.Object.FindObjectOfType<EndOfScenario>() != null && !PlayerPrefs.HasKey("CONTINUE_INDEX_103"));
		Assert.Equal(new[] { "町の広場に着いた。", "音楽がきこえる！", "リズムにのって\nすすもう！" }, Lines());

		// The next stage (104) is a rhythm stage: the story goes back to the map, stage 103 cleared.
		var end = UnityEngine.Object.FindObjectOfType<EndOfScenario>();
		Assert.Equal("次へ", end.GetComponentInChildren<UnityEngine.UI.Text>().text);
		end.ButtonNext();
		RunUntil(() => Application.loadedLevelName == "MapScene");
		Assert.True(GameServer.Api.tokens.Values.Single().stages[103].cleared);
	}

	[Fact]
	public void StoryResumesFromTheSavedIndex()
	{
		PlayerPrefs.SetInt("CONTINUE_INDEX_103", 2);
		ScenarioScene.LoadScene(91, 103);
		// Groups 0 and 1 are rebuilt at once; playback starts at group 2 (the last of three).
		RunUntil(() => UnityEngine.Object.FindObjectOfType<DialogSeq>() != null && UnityEngine.Object.FindObjectOfType<DialogSeq>().ScenarioProgress() == 1);
		Assert.Equal(new[] { "町の広場に着いた。", "音楽がきこえる！" }, Lines());
		Assert.Equal(2, PlayerPrefs.GetInt("CONTINUE_INDEX_103"));

		RunUntil(() => UnityEngine.Object.FindObjectOfType<EndOfScenario>() != null);
		Assert.Equal(3, Lines().Length);
	}
}
