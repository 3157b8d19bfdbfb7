using System.Linq;
using Pelvazo.Scenario.Ui;
using UnityEngine;
using Xunit;

/// <summary>
/// A story stage of chapter 91 (bundle story_chapter_91, story_103) played by ScenarioScene and
/// DialogSeq against the server stand-in, on the engine's frame loop.
/// </summary>
public class ScenarioTests : GameWorld
{
	public ScenarioTests()
	{
		AtChapter91();
		Send(new GetStageListRequest(91));
		Player.stages[103] = new GameServer.StageState { open = true };
		// Auto play advances on its own.
		PlayerPrefs.SetInt("AUTO_PLAY", 1);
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
		Assert.True(Player.stages[103].cleared);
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

	[Fact]
	public void StoryEndingTheChapterOpensTheNextChapterAtItsFirstStory()
	{
		Player.stages[106] = new GameServer.StageState { open = true };
		ScenarioScene.LoadScene(91, 106);
		RunUntil(() => UnityEngine.Object.FindObjectOfType<EndOfScenario>() != null);
		UnityEngine.Object.FindObjectOfType<EndOfScenario>().ButtonNext();
		RunUntil(() => UnityEngine.Object.FindObjectOfType<Pelvazo.Map.Ui.UiClear>() != null);
		UnityEngine.Object.FindObjectOfType<Pelvazo.Map.Ui.UiClear>().OnNext();
		RunUntil(() => Application.loadedLevelName == "MapScene" && AppManager.Instance.GetStageInfo(202) != null);
		// Stage 201 only links back to chapter 91: the new chapter starts at its story 202.
		Assert.True(AppManager.Instance.GetStageInfo(202).isLatest);
	}
}
