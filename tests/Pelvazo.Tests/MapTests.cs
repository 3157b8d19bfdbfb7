using System;
using System.IO;
using System.Linq;
using Pelvazo.Common.Ui;
using Pelvazo.Map.Ui;
using Pelvazo.WorldMap.Ui;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The chapter map and the world map against the server stand-in: the player logs in, the chapter
/// list is fetched and the bundle host set (as the title and update scenes do), then the scenes run
/// on the engine loop.
/// </summary>
public class MapTests : GameWorld
{
	public MapTests() { AtChapter91(); }

	static void OpenChapter91()
	{
		MapScene.LoadScene(91);
		RunUntil(() => UnityEngine.Object.FindObjectOfType<UiMap>() != null);
	}

	static UiStage Stage(int id) { return UnityEngine.Object.FindObjectOfType<UiMap>().GetStage(id); }

	static bool Mono(UiStage stage) { return stage.GetComponent<MonoImage>().material.GetFloat("_Amount") == 1; }

	[Fact]
	public void StageStateFollowsTheServerFlags()
	{
		Player.stages[101] = new GameServer.StageState { open = true, cleared = true, stars = 2 };
		Player.stages[102] = new GameServer.StageState { open = true };
		OpenChapter91();

		Assert.False(Mono(Stage(101)));
		Assert.Equal(new[] { "img_star_on", "img_star_on", "img_star_off" },
			Stage(101).GetComponentsInChildren<Image>().Where(i => i.name.StartsWith("star")).Select(i => i.sprite.name));
		Assert.False(Mono(Stage(102)));
		Assert.True(Mono(Stage(103)));
		// 105 is locked and not open: a grey lock.
		var locked = Stage(105).transform.Find("locked");
		Assert.True(Mono(Stage(105)));
		Assert.Equal(1, locked.GetComponent<MonoImage>().material.GetFloat("_Amount"));
		// The latest stage is the one after the last cleared: the focus and the player stand there.
		Assert.Equal(102, UnityEngine.Object.FindObjectOfType<UiMap>().GetLatestStageId());
		Assert.Equal(102, SingletonMonoBehaviour<UiStageSelect>.Instance.FocusStage.stageId);
	}

	[Fact]
	public void UnlockByStarsNeedsEnoughStars()
	{
		Player.stages[105] = new GameServer.StageState { open = true, locked = true };
		OpenChapter91();

		Stage(105).ShowDialog();
		RunUntil(() => UnityEngine.Object.FindObjectOfType<StageUnlockDialog>() != null);
		var dialog = UnityEngine.Object.FindObjectOfType<StageUnlockDialog>();
		dialog.OnUnlockFromStar();
		// The shortfall: 3 stars wanted, none had.
		RunUntil(() => UnityEngine.Object.FindObjectOfType<UnlockFromStarDialog>() != null
			&& UnityEngine.Object.FindObjectOfType<UnlockFromStarDialog>().GetComponentsInChildren<Text>().Any(t => t.text.Contains("あと<size=45>3</size>")));
		Assert.True(Player.stages[105].locked);

		// Three stars from stage 101, seen by the game on the next status.
		Player.stages[101] = new GameServer.StageState { open = true, cleared = true, stars = 3 };
		Send(new GetStatusRequest());
		dialog.OnUnlockFromStar();
		RunUntil(() => !Player.stages[105].locked && !Stage(105).transform.Find("locked").gameObject.activeSelf);
	}

	[Fact]
	public void WorldMapMovesToAnOpenChapter()
	{
		UiScene<WorldMapScene>.LoadScene();
		RunUntil(() => UnityEngine.Object.FindObjectsOfType<UiChapter>().Length == 4);
		var chapters = UnityEngine.Object.FindObjectsOfType<UiChapter>();
		RunUntil(() => !chapters.First(c => c.chapterId == 92).GetComponent<Button>().interactable);
		Assert.True(chapters.First(c => c.chapterId == 91).GetComponent<Button>().interactable);

		chapters.First(c => c.chapterId == 91).GetComponent<Button>().onClick.Invoke();
		RunUntil(() => UnityEngine.Object.FindObjectOfType<UiMap>() != null);
		Assert.Equal(91, Player.chapterId);
		Assert.Equal(91, AppManager.Instance.GetUserInfo().chapterId);
	}

	[Fact]
	public void StageClearRevealsTheNextStageAndMovesOnWhenTheCharacterCannotLoad()
	{
		Player.stages[101] = new GameServer.StageState { open = true, cleared = true, stars = 1 };
		Player.stages[102] = new GameServer.StageState { open = true, cleared = true, stars = 1 };
		Player.stages[103] = new GameServer.StageState { open = true };
		// 105 is open to unlock while 104 is not: the reveal stops at 103.
		Player.stages[105] = new GameServer.StageState { open = true, locked = true };
		PlayerPrefs.SetString("news_/apiWebView/news/1", "seen");
		MapScene.LoadScene(91, -1, 102);
		RunUntil(() => UnityEngine.Object.FindObjectOfType<MapPlayerSmoke>() != null);
		var smoke = UnityEngine.Object.FindObjectOfType<MapPlayerSmoke>();
		// The reveal ends and the player leaves 102 in smoke (Risa for Noa): the new stages are in colour.
		var smokeAnimator = smoke.GetComponent<Animator>();
		RunUntil(() => smokeAnimator.GetBool("Play"));
		Assert.False(Mono(Stage(103)));
		Assert.False(Mono(Stage(105)));
		// The trigger is taken, as the animator would; the smoke's events come from the test.
		smokeAnimator.SetBool("Play", false);
		smoke.OnHideCharacter();
		smoke.OnComplete();
		RunUntil(() => smokeAnimator.GetBool("Play"));

		// Noa's bundle cannot be fetched: the smoke resumes and the move ends at 103's dialog.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:9");
		smoke.OnHideCharacter();
		RunUntil(() => smokeAnimator.speed == 1);
		smoke.OnComplete();
		RunUntil(() => UnityEngine.Object.FindObjectOfType<ScenarioInfoDialog>() != null);
	}

	[Fact]
	public void MapThatCannotLoadReleasesTheScreen()
	{
		OpenChapter91();
		var first = UnityEngine.Object.FindObjectOfType<MapScene>();
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "AssetBundles", "map_91"), "damaged");
		MapScene.LoadScene(91);
		RunUntil(() => UnityEngine.Object.FindObjectOfType<MapScene>() != first);
		var touchBlock = UnityEngine.Object.FindObjectOfType<MapScene>().transform.Find("touchBlock").gameObject;
		var veil = SingletonMonoBehaviour<LoadingView>.Instance.transform.Find("veil").gameObject;
		RunUntil(() => !touchBlock.activeSelf && !veil.activeSelf);
	}

	[Fact]
	public void OptionSwitchFollowsPlayAndStopAuto()
	{
		var dialog = (OptionSettingDialog)OptionSettingDialog.Create();
		dialog.Show();
		var bgm = dialog.transform.Find("BGM").GetComponent<UiStatusSwitch>();
		EngineLoop.RunFrame();
		Assert.True(bgm.on);

		bgm.StopAuto(false);
		Assert.False(bgm.on);
		bgm.PlayAuto(false);
		Assert.True(bgm.on);
		// A tap after them turns it off, as shown and saved.
		dialog.OnSwitchBGM(bgm);
		Assert.False(bgm.on);
		Assert.Equal(0, PlayerPrefs.GetFloat("VOLUME_BGM"));
	}
}
