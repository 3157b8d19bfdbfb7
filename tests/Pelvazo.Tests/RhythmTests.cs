using System.Linq;
using Pelvazo.Common.Scene;
using Pelvazo.Map.Ui;
using Pelvazo.Rhythm;
using Pelvazo.Rhythm.Logic;
using Pelvazo.Tutorial.Ui;
using SolnoTec;
using SolnoTec.UI;
using UnityEngine;
using Xunit;

/// <summary>
/// The rhythm stage 104 of chapter 91 (bundle rhythm_chapter_91, rhythm_104: three lanes, a tap note
/// on lanes 0 and 1, a long note on lane 2, a toy of two taps on lane 1) played by RhythmView and
/// RhythmManager against the server stand-in, with taps as the player gives them.
/// </summary>
public class RhythmTests : GameWorld
{
	public RhythmTests()
	{
		AtChapter91();
		Send(new GetStageListRequest(91));
		Player.stages[104] = new GameServer.StageState { open = true };
	}

	static RhythmView Running()
	{
		RunUntil(() => UnityEngine.Object.FindObjectOfType<RhythmView>() != null && UnityEngine.Object.FindObjectOfType<RhythmView>().State == RhythmViewState.Running);
		return UnityEngine.Object.FindObjectOfType<RhythmView>();
	}

	static RhythmView Play()
	{
		SingletonMonoBehaviour<RhythmSceneAdapter>.Instance.StartRhythm(new StageInfo { id = 104, chapterId = 91, type = StageInfo.StageType.R });
		return Running();
	}

	/// <summary>Presses the lane's screen point on the frame that plays the given sample, for that many frames.</summary>
	static void Press(RhythmView view, int lane, int timestamp, int frames = 1)
	{
		var song = view.rhythmManager.GetComponent<AudioSource>();
		var track = UnityEngine.Object.FindObjectsOfType<Track>().Single(t => t.id == lane);
		var point = SingletonComponent<GameContainer>.Instance.Camera.WorldToScreenPoint(track.transform.position);
		while (song.timeSamples < timestamp) EngineLoop.RunFrame();
		Input.SetPointer(point, true);
		for (int i = 0; i < frames; i++) EngineLoop.RunFrame();
		Input.SetPointer(point, false);
		EngineLoop.RunFrame();
	}

	static void SendResult(RhythmView view)
	{
		RunUntil(() => view.resultPopup.State == PopupState.Open);
		view.resultPopup.ButtonAccept();
		RunUntil(() => Application.loadedLevelName == "MapScene");
	}

	[Fact]
	public void TapsAtTheNoteTimesScorePerfectAndWin()
	{
		int hearts = Player.hp;
		var dialog = RhythmInfoDialog.Create(AppManager.Instance.GetStageInfo(104));
		dialog.Show();
		dialog.OnPositive();
		// The stage's first tutorial comes before the song.
		RunUntil(() => UnityEngine.Object.FindObjectOfType<TutorialDialog>() != null);
		Assert.Equal(hearts - 1, Player.hp);
		UnityEngine.Object.FindObjectOfType<TutorialDialog>().OnCloseTutorial();
		var view = Running();

		Press(view, 0, 44100);
		Press(view, 1, 88200);
		Press(view, 2, 132300, 30);
		Press(view, 1, 220500);
		Press(view, 1, 220500);

		// Three PERFECT hits (100 each, the long note's on release), the toy caught: 300 >= 240 * 1.2.
		Assert.Equal(300, view.rhythmManager.Score);
		Assert.Equal(1, view.rhythmManager.PapemeloCount);
		SendResult(view);
		Assert.Equal(3, view.resultPopup.NbStars);
		Assert.True(Player.stages[104].cleared);
		Assert.Equal(3, Player.stages[104].stars);
		// Three stars make the new player "いちにんまえ": the rank-up's coin reward reaches the map's dialog.
		Assert.Equal(5, AppManager.Instance.GetUserInfo().GetRankUpInfo().incentiveCoin);
	}

	[Fact]
	public void TheStageDialogShowsTheHighScoreOfAnEarlierPlay()
	{
		Player.stages[104] = new GameServer.StageState { open = true, cleared = true, stars = 3, score = 300 };
		Send(new GetStageListRequest(91));
		var dialog = RhythmInfoDialog.Create(AppManager.Instance.GetStageInfo(104));
		dialog.Show();
		EngineLoop.RunFrame();
		Assert.Equal("<size=30>ハイスコア</size>  300", dialog.highScore.GetComponentInChildren<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void ALateTapIsGoodAndALongNoteLetGoEarlyScoresNothing()
	{
		var view = Play();
		// 6000 samples late: GOOD (under 9000), 50.
		Press(view, 0, 44100 + 6000);
		// Held 5 frames of the long note's 44100 samples, less than the 60% it needs: a miss.
		Press(view, 2, 132300, 5);
		Assert.Equal(50, view.rhythmManager.Score);
	}

	[Fact]
	public void NoTapsLose()
	{
		var view = Play();
		SendResult(view);
		Assert.Equal(0, view.resultPopup.NbStars);
		Assert.False(Player.stages[104].cleared);
	}

	[Fact]
	public void AShortLongNoteLetGoBeforeItsTimeScoresNothing()
	{
		var view = Play();
		// The lane 2 long note made 5000 samples long; pressed 8800 early, let go a frame later.
		RunUntil(() => UnityEngine.Object.FindObjectsOfType<Bubble>().Any(b => b.Track == 2));
		var bubble = UnityEngine.Object.FindObjectsOfType<Bubble>().Single(b => b.Track == 2);
		bubble.Init(132300, 5000, 2, bubble.transform.localPosition.x);
		Press(view, 2, 132300 - 8800);
		Assert.Equal(0, view.rhythmManager.Score);
	}
}
