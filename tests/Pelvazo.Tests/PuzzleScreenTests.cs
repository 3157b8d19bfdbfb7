using System;
using System.Collections.Generic;
using Pelvazo.Common.Ui;
using Pelvazo.Game.Logic;
using Pelvazo.Game.Ui.Hud;
using Pelvazo.Game.Ui.Tile.Tiles;
using Pelvazo.Map.Ui;
using Pelvazo.Popups;
using Pelvazo.Views;
using UnityEngine;
using Xunit;

/// <summary>
/// The puzzle screen against the server stand-in: PuzzleSceneAdapter opens GameView on a stage
/// N (bundle assets/game/data puzzle_N), the view loads its bundles, and its requests go to the
/// server through the adapter.
/// </summary>
public class PuzzleScreenTests : GameWorld
{
	public PuzzleScreenTests()
	{
		AtChapter91();
	}

	/// <summary>
	/// The stage (102 of chapter 91 unless told), opened, is a puzzle with one mate of 20 moves;
	/// a level other than 0 opens the view on the board puzzle_level instead, as StartPuzzle opens it.
	/// </summary>
	static void Open(int chapter = 91, int id = 102, int level = 0)
	{
		Player.stages[id] = new GameServer.StageState { open = true };
		var stage = new StageInfo { id = id, chapterId = chapter, type = StageInfo.StageType.P, keyNum = 1, freeMementoCount = 1,
			mateList = new List<Mate> { new Mate { id = 1, move = 20, have = true } } };
		SingletonMonoBehaviour<PuzzleSceneAdapter>.Instance.StartPuzzle(stage, 0, 20);
		if (level != 0)
			SolnoTec.SingletonComponent<SolnoTec.UI.SceneNavigator>.Instance.Open("GameView",
				new GameOpenArgs(chapter, level, Pelvazo.Game.Logic.Board.Entities.EntityType.Risa, 20, 1, null, false, 1));
	}

	static GameView View { get { return UnityEngine.Object.FindObjectOfType<GameView>(); } }

	static T Live<T>() where T : Component { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>A drag of 150 pixels, as the player's swipe gives it, then frames until the view runs again.</summary>
	static void Swipe(int x, int y)
	{
		var from = new Vector2(500, 500);
		Input.SetPointer(from, true);
		EngineLoop.RunFrame();
		Input.SetPointer(from + new Vector2(x, y) * 150, true);
		EngineLoop.RunFrame();
		Input.SetPointer(from + new Vector2(x, y) * 150, false);
		for (int i = 0; i < 90; i++) EngineLoop.RunFrame();
	}

	/// <summary>The view loads, the start is paid with a heart, the cut-in is skipped: the board runs.</summary>
	static void Play(int chapter = 91, int id = 102, int level = 0)
	{
		Open(chapter, id, level);
		RunUntil(() => Live<UiPuzzleInfoDialog>() != null);
		Live<UiPuzzleInfoDialog>().OnPositive();
		RunUntil(() => Live<HudCutIn>() != null || View.State == GameViewState.Running);
		if (Live<HudCutIn>() != null) Live<HudCutIn>().OnSkip();
		RunUntil(() => View.State == GameViewState.Running);
	}

	[Fact]
	public void AClearGoesBackToTheMapWithTheStageAndItsStarsStored()
	{
		int hp = Player.hp;
		Play();
		Assert.Equal(hp - 1, Player.hp);
		Swipe(1, 0);
		Swipe(0, 1);
		Swipe(0, 1);
		Swipe(-1, 0);
		RunUntil(() => Live<GamePopupResult>() != null && Live<GamePopupResult>().State == SolnoTec.UI.PopupState.Open);
		Live<GamePopupResult>().ButtonAccept("Next");
		RunUntil(() => Application.loadedLevelName == "MapScene");
		// The star the chest dropped on the way is stored with the clear.
		Assert.True(Player.stages[102].cleared);
		Assert.Equal(1, Player.stages[102].stars);
	}

	[Fact]
	public void BoughtUndoIsAnsweredByTheServer()
	{
		Open();
		int coins = Player.free;
		bool? answer = null;
		Messenger<Action<bool>>.Broadcast("PUZZLE_UNDO", (ret) => answer = ret);
		RunUntil(() => answer != null);

		Assert.True(answer);
		Assert.Equal(coins - 2, Player.free);
	}

	[Fact]
	public void AFiveTileSlideEndingOnTheGoalClears()
	{
		// Stage 203: start 0,0, key 3,0, goal 5,0; one slide takes the key on its way to the goal.
		Play(92, 203);
		Swipe(1, 0);
		RunUntil(() => Live<GamePopupResult>() != null);
	}

	[Fact]
	public void UndoAfterACrumbleBringsTheTileBack()
	{
		// Stage 205: the third slide right crumbles the Breakable at 4,2 (hp 1).
		Play(92, 205);
		Swipe(1, 0);
		Swipe(1, 0);
		Swipe(1, 0);
		Assert.Null(Live<Breakable>());
		View.UndoFree();
		RunUntil(() => View.State == GameViewState.Running && Live<Breakable>() != null);
		Assert.Equal(1, ((Pelvazo.Game.Logic.Board.Tiles.Breakable)Live<Breakable>().Tile).HP);
	}

	[Fact]
	public void ARankUpShowsItsTutorialBeforeTheRankUpDialog()
	{
		Open();
		// Three stars make the new player "いちにんまえ", a degree with the Navi tutorial.
		Messenger<GameResult, Action<bool>>.Broadcast("PUZZLE_RESULT", new GameResult { stageCleard = true, starCount = 3 }, ok => { });
		RunUntil(() => Live<Pelvazo.Tutorial.Ui.TutorialPage>() != null);
		Assert.StartsWith("ナビでは", Live<Pelvazo.Tutorial.Ui.TutorialPage>().text.text);
		Assert.Null(Live<RankUpDialog>());
		Live<Pelvazo.Tutorial.Ui.TutorialDialog>().OnCloseTutorial();
		RunUntil(() => Live<RankUpDialog>() != null);
	}

	[Fact]
	public void AfterTheDebugPanelsClearTheNextPuzzleShowsItsBoard()
	{
		Play();
		GUI.clicked = "星1でクリア";
		RunUntil(() => Application.loadedLevelName == "MapScene");
		// The panel's resume timer (0.5 s) would end on the map.
		for (int i = 0; i < 60; i++) EngineLoop.RunFrame();
		Play();
		Assert.NotNull(Live<Pelvazo.Game.Ui.BoardUi>());
	}

	[Fact]
	public void AStarLostSidewaysPulsesToItsJumpScale()
	{
		Play();
		var star = new GameObject("LostHudStar");
		star.AddComponent<UnityEngine.UI.Image>();
		star.AddComponent<HudLostStar>().Move(Live<TileUi>().Tile, Pelvazo.Game.Logic.Board.Direction.Right);
		float scale = 0;
		for (int i = 0; i < 20; i++)
		{
			EngineLoop.RunFrame();
			scale = Math.Max(scale, star.transform.localScale.x);
		}
		// HudLostStar gives the sideways hop a jump scale of 1.2.
		Assert.True(scale > 1.1f, "scale " + scale);
	}

	[Fact]
	public void ALevelFiveClearSendsItsResultOnceWhileTheAnswerIsAwaited()
	{
		// Level 5 (puzzle_5, the board of 203) skips the result popup; no answer comes to its
		// result while the adapter is off, as on a slow network.
		Play(92, 203, 5);
		SingletonMonoBehaviour<PuzzleSceneAdapter>.Instance.enabled = false;
		int results = 0;
		Action<GameResult, Action<bool>> sent = (result, answer) => results++;
		Messenger<GameResult, Action<bool>>.AddListener("PUZZLE_RESULT", sent);
		Swipe(1, 0);
		for (int i = 0; i < 200; i++) EngineLoop.RunFrame();
		Messenger<GameResult, Action<bool>>.RemoveListener("PUZZLE_RESULT", sent);
		Assert.Equal(1, results);
	}
}
