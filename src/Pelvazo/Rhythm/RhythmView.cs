using System;
using UnityEngine;
using SolnoTec.UI;
using Pelvazo.Common.Asset;
using Pelvazo.Popups;
using Pelvazo.Rhythm.Logic;
using Pelvazo.Tutorial.Ui;

namespace Pelvazo.Rhythm
{
	/// <summary>
	/// The rhythm stage's screen, opened with RhythmOpenArgs: it loads the song from its bundle,
	/// shows the stage's first tutorial, plays the song with RhythmManager, then shows score and
	/// stars in RhythmPopupResult; closing the popup sends the result through RhythmSceneAdapter.
	/// </summary>
	public class RhythmView : MonoBehaviour
	{
		public RhythmManager rhythmManager;
		public RhythmPopupResult resultPopup;

		private RhythmViewState state;
		private RhythmOpenArgs openArgs;
		private bool hasWon;

		public RhythmViewState State { get { return state; } }

		void Start()
		{
			openArgs = SceneNavigator.OpenArgs as RhythmOpenArgs;
			resultPopup.Visible = false;
			rhythmManager.OnSongEnd += (won) =>
			{
				hasWon = won;
				state = RhythmViewState.Score;
			};
			resultPopup.OnClosed += (sender, e) => state = RhythmViewState.Finishing;
			state = RhythmViewState.PreLoading;
		}

		/// <summary>
		/// A one-shot state gives way to Waiting before its step runs; the step or its callback sets
		/// the next one. Run is called every frame while Running only: it reads a stopped song as
		/// the song's end.
		/// </summary>
		void Update()
		{
			switch (state)
			{
			case RhythmViewState.PreLoading:
				state = RhythmViewState.Waiting;
				PreLoad();
				break;
			case RhythmViewState.Tutorial:
				state = RhythmViewState.Waiting;
				StartTutorial();
				break;
			case RhythmViewState.Starting:
				state = RhythmViewState.Running;
				rhythmManager.StartGame();
				break;
			case RhythmViewState.Running:
				rhythmManager.Run();
				break;
			case RhythmViewState.Score:
				state = RhythmViewState.Waiting;
				resultPopup.Score = rhythmManager.Score;
				resultPopup.HighStore = Math.Max(openArgs.highScore, rhythmManager.Score);
				resultPopup.NbStars = rhythmManager.GetStarScore();
				resultPopup.Open();
				break;
			case RhythmViewState.Finishing:
				state = RhythmViewState.Waiting;
				var result = new GameResult();
				result.stageCleard = hasWon;
				result.starCount = rhythmManager.GetStarScore();
				result.score = rhythmManager.Score;
				SingletonMonoBehaviour<RhythmSceneAdapter>.Instance.SendResult(result);
				break;
			}
		}

		private void PreLoad()
		{
			AssetBundleManager.LoadAssetBundle("rhythm_chapter_" + openArgs.chapter, (AssetBundle ab, string error) =>
			{
				var asset = ab.LoadAsset<RhythmDataAsset>("rhythm_" + openArgs.stage);
				rhythmManager.Init();
				rhythmManager.LoadToyImages();
				rhythmManager.LoadStage(Stages.GetStage(openArgs.stage, openArgs.difficulty, asset));
				state = RhythmViewState.Tutorial;
			});
		}

		private void StartTutorial()
		{
			if (openArgs.tutorialInfo == null)
			{
				state = RhythmViewState.Starting;
				return;
			}
			var tutorial = TutorialDialog.Create(openArgs.tutorialInfo, false);
			tutorial.OnDismiss += () => state = RhythmViewState.Starting;
			tutorial.Show();
		}
	}
}
