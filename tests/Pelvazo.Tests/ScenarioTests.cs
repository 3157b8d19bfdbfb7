using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Ui;
using Pelvazo.Scenario.Ui;
using Pelvazo.Tutorial.Ui;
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
		// The end is counted only once the resume key is also gone, so the scene has finished
		// clearing its saved progress.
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
		// Index 2 is the third and last group of story 103.
		PlayerPrefs.SetInt("CONTINUE_INDEX_103", 2);
		ScenarioScene.LoadScene(91, 103);
		// Groups 0 and 1 are rebuilt at once; playback starts at group 2 (the last of three).
		RunUntil(() => UnityEngine.Object.FindObjectOfType<DialogSeq>() != null && UnityEngine.Object.FindObjectOfType<DialogSeq>().ScenarioProgress() == 1);
		Assert.Equal(new[] { "町の広場に着いた。", "音楽がきこえる！" }, Lines());
		// The key stays at 2 while group 2 plays and is cleared only at the end.
		Assert.Equal(2, PlayerPrefs.GetInt("CONTINUE_INDEX_103"));

		RunUntil(() => UnityEngine.Object.FindObjectOfType<EndOfScenario>() != null);
		// Two rebuilt lines plus the one played gives three, with none built twice.
		Assert.Equal(3, Lines().Length);
	}

	[Fact]
	public void StoryEndingTheChapterOpensTheNextChapterAtItsFirstStory()
	{
		// Story 106 ends chapter 91, so ButtonNext leads to the chapter-clear UiClear before the
		// map.
		Player.stages[106] = new GameServer.StageState { open = true };
		ScenarioScene.LoadScene(91, 106);
		RunUntil(() => UnityEngine.Object.FindObjectOfType<EndOfScenario>() != null);
		UnityEngine.Object.FindObjectOfType<EndOfScenario>().ButtonNext();
		RunUntil(() => UnityEngine.Object.FindObjectOfType<Pelvazo.Map.Ui.UiClear>() != null);
		UnityEngine.Object.FindObjectOfType<Pelvazo.Map.Ui.UiClear>().OnNext();
		// Waits for the map to have loaded the new chapter's stages, not just for the scene name.
		RunUntil(() => Application.loadedLevelName == "MapScene" && AppManager.Instance.GetStageInfo(202) != null);
		// Stage 201 only links back to chapter 91: the new chapter starts at its story 202.
		Assert.True(AppManager.Instance.GetStageInfo(202).isLatest);
	}

	/// <summary>Story 103 as a downloaded bundle with this content instead of the server's.</summary>
	static void Story103(string json)
	{
		// Writes a zip named story_chapter_91 with the single entry story_103.json under
		// persistentDataPath/AssetBundles. ZipArchiveMode.Create needs the file not to exist yet,
		// so a second call on the same data path would throw.
		var dir = Path.Combine(Application.persistentDataPath, "AssetBundles");
		Directory.CreateDirectory(dir);
		using (var zip = ZipFile.Open(Path.Combine(dir, "story_chapter_91"), ZipArchiveMode.Create))
		using (var w = new StreamWriter(zip.CreateEntry("story_103.json").Open())) w.Write(json);
	}

	/// <summary>Groups without alignment; texts with a '&gt;' before a tag and a '&lt;' that opens none.</summary>
	const string Plain = @"{ ""id"": 103, ""dialogGroups"": [
		{ ""dialogs"": [ { ""text"": ""3 > 2 <b>ok</b>"" } ] },
		{ ""bgm"": ""stop"", ""dialogs"": [ { ""text"": ""b"" } ] },
		{ ""dialogs"": [ { ""text"": ""a < b = c"" } ] } ] }";

	[Fact]
	public void GroupsWithoutAlignmentAndTextsWithLooseSignsPlayAndResume()
	{
		Story103(Plain);
		ScenarioScene.LoadScene(91, 103);
		RunUntil(() => UnityEngine.Object.FindObjectOfType<EndOfScenario>() != null && !PlayerPrefs.HasKey("CONTINUE_INDEX_103"));
		// The loose '>' and '<' reach the dialogs unchanged, and so does the real <b> tag.
		Assert.Equal(new[] { "3 > 2 <b>ok</b>", "b", "a < b = c" }, Lines());

		// Resumed at the last group: the first two are rebuilt at once.
		PlayerPrefs.SetInt("CONTINUE_INDEX_103", 2);
		ScenarioScene.LoadScene(91, 103);
		// The old EndOfScenario must first vanish with the reload. Otherwise the next wait would
		// pass at once on the previous play's end.
		RunUntil(() => UnityEngine.Object.FindObjectOfType<EndOfScenario>() == null);
		RunUntil(() => UnityEngine.Object.FindObjectOfType<EndOfScenario>() != null && Lines().Length == 3);
		// A group without an alignment falls back to centred text.
		Assert.Equal(TextAnchor.MiddleCenter, UnityEngine.Object.FindObjectsOfType<Dialog>()[0].dialogText.alignment);
	}

	[Fact]
	public void AvatarShowsItsExpressionFadesInAndItsGroupGrowsWithoutCollapsing()
	{
		// Sprites named risa and risa-smile, kept across scene loads by DontDestroyOnLoad, so the
		// avatar can pick the expression sprite.
		var sprites = new GameObject("sprites");
		UnityEngine.Object.DontDestroyOnLoad(sprites);
		var data = sprites.AddComponent<DefaultDataAsset>();
		data.assets.Add(new Sprite { name = "risa" });
		data.assets.Add(new Sprite { name = "risa-smile" });

		ScenarioScene.LoadScene(91, 103);
		var heights = new Dictionary<DialogGroup, float>();
		bool shrank = false;
		int fadeStart = -1, fadeEnd = -1;
		// Each frame records every group's preferred height and flags any drop. It also notes the
		// first frame with alpha above 0 and the first frame at full alpha.
		RunUntil(() => {
			foreach (var g in UnityEngine.Object.FindObjectsOfType<DialogGroup>()) {
				float h;
				shrank |= heights.TryGetValue(g, out h) && g.scroller.preferredHeight < h;
				heights[g] = g.scroller.preferredHeight;
			}
			var risa = UnityEngine.Object.FindObjectOfType<Avatar>();
			float a = risa == null ? 0 : risa.transform.Find("Image").GetComponent<UnityEngine.UI.Image>().color.a;
			if (a > 0 && fadeStart < 0) fadeStart = EngineLoop.frameCount;
			if (a >= 1 && fadeEnd < 0) fadeEnd = EngineLoop.frameCount;
			return UnityEngine.Object.FindObjectOfType<EndOfScenario>() != null;
		});
		var avatar = UnityEngine.Object.FindObjectsOfType<Avatar>().First(x => x.GetComponentInChildren<UnityEngine.UI.Text>().text == "リサ");
		Assert.Equal("risa-smile", avatar.transform.Find("Image").GetComponent<UnityEngine.UI.Image>().sprite.name);
		Assert.False(shrank);
		// The default fade is 0.3 s: 9 frames.
		Assert.InRange(fadeEnd - fadeStart, 8, 9);
	}

	[Fact]
	public void NextPuzzleStageWithoutMatesStillOpens()
	{
		// Stage 104 is turned into a puzzle with an empty mate list. The end button must still
		// open GameView with this very StageInfo.
		var next = AppManager.Instance.GetStageInfo(104);
		next.type = StageInfo.StageType.P;
		next.mateList = new List<Mate>();
		ScenarioScene.LoadScene(91, 103);
		RunUntil(() => UnityEngine.Object.FindObjectOfType<EndOfScenario>() != null);
		UnityEngine.Object.FindObjectOfType<EndOfScenario>().ButtonNext();
		RunUntil(() => UnityEngine.Object.FindObjectOfType<Pelvazo.Views.GameView>() != null);
		Assert.Same(next, PuzzleSceneAdapter.Instance.StageInfo);
	}

	[Fact]
	public void TutorialWhoseBundleFailsToLoadStaysClosable()
	{
		// Bundles are fetched from /none/ on the server, so the tutorial bundle fails to load.
		// Console output is captured to see the attempt and any exception.
		AssetBundleManager.Instance.Initialize(server + "/none/", 1);
		var log = new StringWriter();
		var console = Console.Out;
		Console.SetOut(log);
		try {
			TutorialDialog.Create(new TutorialInfo { tutorialId = 1, tutorialKey = "puzzle_basic" }).Show();
			// After the request shows in the log, ten more frames give the failure time to be
			// handled.
			RunUntil(() => log.ToString().Contains("/none/tutorial"));
			for (int i = 0; i < 10; i++) EngineLoop.RunFrame();
		} finally {
			// Restored in finally, so a timed-out RunUntil does not leave the console redirected.
			Console.SetOut(console);
		}
		Assert.DoesNotContain("[Exception]", log.ToString());
		UnityEngine.Object.FindObjectOfType<TutorialDialog>().OnCloseTutorial();
		RunUntil(() => UnityEngine.Object.FindObjectOfType<TutorialDialog>() == null);
	}

	[Fact]
	public void MemoListIsReadFromTheMemoList()
	{
		Assert.Equal(new[] { "森のメモ", "広場のメモ" }, Send(new GetMemoListRequest()).Select(m => m.name));
	}

	[Fact]
	public void GridRebindsItsCellsForANewAndShorterSource()
	{
		// shown maps each cell object to the last value bound to it. After the five-item source is
		// replaced by two items, the remaining HowToPlayListItem cells must show exactly x and y.
		// A cell left holding, say, "c" fails the test. The values are sorted because the order of
		// the cells is not assumed.
		var grid = UnityEngine.Object.Instantiate(Resources.Load<Pelvazo.Navi.Ui.HowToPlayPanel>("HowToPlayPanel")).GetComponentInChildren<DataGridScroll>();
		var shown = new Dictionary<GameObject, string>();
		grid.SetDataSource(new ArrayDataSource<string>(new List<string> { "a", "b", "c", "d", "e" }) { onSetData = (i, s, go) => shown[go] = s });
		grid.SetDataSource(new ArrayDataSource<string>(new List<string> { "x", "y" }) { onSetData = (i, s, go) => shown[go] = s });
		var cells = grid.GetComponentsInChildren<Pelvazo.Navi.Ui.HowToPlayListItem>().Select(c => shown[c.gameObject]);
		Assert.Equal(new[] { "x", "y" }, cells.OrderBy(x => x));
	}
}
