using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Pelvazo.Common.Ui;
using Pelvazo.Game.Logic;
using Pelvazo.Game.Ui.Hud;
using Pelvazo.Map.Ui;
using Pelvazo.Popups;
using Pelvazo.Views;
using UnityEngine;
using Xunit;

/// <summary>
/// The puzzle screen against the server stand-in: PuzzleSceneAdapter opens GameView on stage 102
/// (bundle assets/game/data puzzle_102), the view loads its bundles, and its requests go to the
/// server through the adapter.
/// </summary>
public class PuzzleScreenTests : IDisposable
{
	public PuzzleScreenTests()
	{
		EngineLoop.Reset();
		// A data folder of its own: no bundle cached from an earlier run.
		Application.persistentDataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pelvazo-puzzle-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", GameServer.StandInServer.Start());
		bool done = false;
		var login = new LoginRequest();
		login.OnResult = (user) => done = true;
		login.Send();
		RunUntil(() => done);
		done = false;
		var chapters = new GetChapterListRequest();
		chapters.OnResult = (list) => done = true;
		chapters.Send();
		RunUntil(() => done);
		Pelvazo.Common.Asset.AssetBundleManager.Instance.Initialize(AppManager.GetAssetBundleUrl(""), 1);
		// Stage 102 of chapter 91, opened, is a puzzle with one mate of 20 moves.
		Player.stages[102] = new GameServer.StageState { open = true };
		var stage = new StageInfo { id = 102, chapterId = 91, type = StageInfo.StageType.P, keyNum = 1, freeMementoCount = 1,
			mateList = new List<Mate> { new Mate { id = 1, move = 20, have = true } } };
		SingletonMonoBehaviour<PuzzleSceneAdapter>.Instance.StartPuzzle(stage, 0, 20);
	}

	public void Dispose()
	{
		GameServer.StandInServer.Stop();
		EngineLoop.Reset();
	}

	static void RunUntil(Func<bool> done)
	{
		for (int i = 0; i < 1000 && !done(); i++)
		{
			EngineLoop.RunFrame();
			Thread.Sleep(2);
		}
		Assert.True(done(), View == null ? Application.loadedLevelName : View.State.ToString());
	}

	static GameServer.User Player { get { return GameServer.Api.tokens.Values.Single(); } }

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
	static void Play()
	{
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
		int coins = Player.free;
		bool? answer = null;
		Messenger<Action<bool>>.Broadcast("PUZZLE_UNDO", (ret) => answer = ret);
		RunUntil(() => answer != null);

		Assert.True(answer);
		Assert.Equal(coins - 2, Player.free);
	}
}
