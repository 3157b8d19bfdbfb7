/*
 * Plays one story stage and then sends the player on. The static LoadScene sends a game start
 * request and switches scenes only when that request answers, passing stage, chapter, opening flag
 * and tutorial info. StartScene loads the chapter's asset bundle and hands the stage's JSON to the
 * scenario controller. Controller events set nextStageId, nextChapterId or clearStageId and call
 * SendResult. When the server answers, CompleteScenarioWithoutLog reads those fields to choose the
 * next stage, the next chapter or the map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using Pelvazo.Common;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Audio;
using Pelvazo.Common.Ui;
using Pelvazo.Map.Ui;
using Pelvazo.Splash.Ui;
using Pelvazo.Tutorial.Ui;

namespace Pelvazo.Scenario.Ui
{
	[Scene(name = "ScenarioScene")]
	public class ScenarioScene : UiScene<ScenarioScene> {
		/// <summary>
		/// Its events are wired and the scenario started only when this is set, but
		/// sendResultParameter and BackButton read its dialogSeq directly.
		/// </summary>
		public ScenarioController scenarioController;
		/// <summary>
		/// Hidden in StartScene and activated as soon as CompleteScenarioWithoutLog starts routing
		/// away.
		/// </summary>
		public GameObject touchBlock;

		private int stageId;
		private int chapterId;
		private int nextChapterId;
		private int nextStageId;
		/// <summary>
		/// Passed to MapScene.LoadScene, and stays 0 unless a stage end or an end-of-scenario back
		/// press sets it.
		/// </summary>
		private int clearStageId;
		private bool opening;
		private TutorialInfo tutorialInfo;
		private string bundleName;
		private UiFirstView firstViewEffect;
		/// <summary>
		/// PlayerPrefs key "map_" + chapterId. While it is absent, the chapter's first-view effect
		/// has not been shown yet.
		/// </summary>
		private string mapFirstViewKey;
		private ScenarioAnalytics analytics;

		/// <summary>
		/// シナリオシーン遷移
		/// </summary>
		/// <param name="stageInfo">ステージ情報</param>
		/// <param name="opening">「はじめに」かどうか</param>
		/// <param name="moveChapter">チャプター移動</param>
		public static void LoadScene(StageInfo stageInfo, bool opening = false, bool moveChapter = false) {
			LoadScene(stageInfo.chapterId, stageInfo.id, opening, moveChapter, stageInfo.FirstTutorial);
		}

		/// <summary>
		/// ゲーム開始リクエストを送ってから、シナリオシーン遷移
		/// </summary>
		/// <param name="chapterId">章ID</param>
		/// <param name="stageId">ステージID</param>
		/// <param name="opening">「はじめに」かどうか</param>
		/// <param name="moveChapter">チャプター移動</param>
		/// <param name="tutorialInfo">チュートリアル情報</param>
		public static void LoadScene(int chapterId, int stageId, bool opening = false, bool moveChapter = false, TutorialInfo tutorialInfo = null) {
			var param = new Dictionary<string, object>();
			param.Add("stage_id", stageId);
			param.Add("chapter_id", chapterId);
			param.Add("opening", opening);
			param.Add("tutorial_info", tutorialInfo);

			var request = new GameStartRequest(stageId);
			request.option.color = Color.clear;
			request.OnResult = (res) => {
				var option = new LoadingView.Option();
				// With opening true the type is NONE whatever moveChapter is. With opening false,
				// moveChapter true gives LATE and false gives FAST.
				option.type = opening ? LoadingView.Option.LoadingType.NONE : moveChapter ? LoadingView.Option.LoadingType.LATE : LoadingView.Option.LoadingType.FAST;
				option.color = Color.clear;
				option.autoHide = false;

				// The scene switches only inside the start request's callback, and the response
				// itself is not read.
				LoadScene(param, option);
			};
			request.Send();
		}

		protected override void StartScene(IDictionary param) {
			stageId = param.GetInt("stage_id");
			chapterId = param.GetInt("chapter_id");
			opening = param.GetBool("opening");
			tutorialInfo = param.GetObject("tutorial_info") as TutorialInfo;

			// コンティニュー用のstageID
			SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo().stageId = stageId;
			// The stage is configured later, from the bundle's load callback, so the controller
			// events are not yet wired when StartScene returns.
			LoadAssetBundle(stageId, chapterId);

			if (PlayerPrefs.GetInt("AUTO_PLAY", 0) == 1) {
				Screen.sleepTimeout = SleepTimeout.NeverSleep;
			} else {
				Screen.sleepTimeout = SleepTimeout.SystemSetting;
			}

			mapFirstViewKey = "map_" + chapterId;
			if (!PlayerPrefs.HasKey (mapFirstViewKey)) {
				firstViewEffect = UiFirstView.Create ();
				firstViewEffect.Show ();
			}
			analytics = new ScenarioAnalytics();
			analytics.setStartTime();
			touchBlock.SetActive(false);
		}

		void LoadAssetBundle(int stageId, int chapterId) {
			bundleName = "story_chapter_" + chapterId;
			var assetName = "story_" + stageId;
			AssetBundleManager.LoadAssetBundle(bundleName, (ab) => {
				// For chapter 3 and stage 12 this reads asset story_12 from bundle
				// story_chapter_3.
				var scenario = ab.Load<JSONObject>(assetName, false);
				ConfigureScenario(scenario);
			});
		}


		void ConfigureScenario(JSONObject scenario) {
			if(scenarioController != null) {
				scenarioController.OnNextChapter += NextChapter;
				scenarioController.OnNextStage += NextStage;
				scenarioController.OnPause += OnPause;
				scenarioController.OnShowSkipDialog += OnShowSkipDialog;
				scenarioController.OnSkip += OnSkip;
				scenarioController.OnSkipClose += OnSkipClose;
				scenarioController.StartScenario(scenario, opening);
			}

			// The key can still be missing only if it was missing in StartScene, so
			// firstViewEffect exists here. Writing the key makes the intro one-time per chapter
			// until MoveToNextChapter deletes it.
			if(!PlayerPrefs.HasKey (mapFirstViewKey)){
				PlayerPrefs.SetInt (mapFirstViewKey, 1);
				firstViewEffect.Show (chapterId, () => {
					// The tutorial dialog opens only after the first-view effect finishes, so on
					// later visits to the chapter it is not shown from here.
					if (tutorialInfo != null) {
						TutorialDialog.Create (tutorialInfo, false).Show ();
					}
				});
			}
		}

		void CompleteScenario() {
			sendResultParameter(false);
			CompleteScenarioWithoutLog();
		}

		/// <summary>
		/// 操作ログ取りたくないとき用途
		/// </summary>
		void CompleteScenarioWithoutLog() {
			touchBlock.SetActive(true);

			// A next stage is checked before a next chapter, then the map; an opening scenario
			// always goes to the map with the fixed chapter 91 instead.
			if (!opening) {
				if(nextStageId > 0) {
					MoveToNextStage();
				} else if(nextChapterId > 0) {
					MoveToNextChapter();
				} else {
					MoveToMap();
				}
			} else {
				MapScene.LoadScene(91, -1, -1, null, true);
			}
		}

		public void sendResultParameter(bool isBack){
			// Relies on the analytics object created in StartScene. The end time is taken here, so
			// each call logs a fresh result event.
			analytics.complate(scenarioController.dialogSeq.userAutoPlay);
			analytics.setEndTime();

			var dicAtParam = new Dictionary<string, string>();
			dicAtParam.Add ("SCback", isBack.ToString());
			dicAtParam.Add ("SCauto", analytics.Auto.ToString());
			dicAtParam.Add ("SCpauseCount", analytics.PauseCount.ToString());
			dicAtParam.Add ("SCStageId", stageId.ToString());
			dicAtParam.Add ("SCChapterId", chapterId.ToString());
			dicAtParam.Add ("SCStartTime", analytics.StartTimeStr);
			dicAtParam.Add ("SCEndTime", analytics.EndTimeStr);
			SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtDisplayName("scenario_result", null, null, dicAtParam);
		}

		void MoveToNextStage(bool moveChapter = false) {
			var stage = SingletonMonoBehaviour<AppManager>.Instance.GetStageInfo(nextStageId);
			if (stage != null) {
				// Type S stages re-enter this scene, type P stages stop the BGM and start the
				// puzzle, and any other type or an unknown id goes to the map.
				if (stage.type == StageInfo.StageType.S) {
					LoadScene(stage, opening: false, moveChapter: moveChapter);
				} else if (stage.type == StageInfo.StageType.P) {
					AudioManager.StopBGM();
					var mate = stage.mateList.FirstOrDefault();
					// Puzzle stages start with the first mate's move; a stage with an empty mate
					// list starts with 0.
					SingletonMonoBehaviour<PuzzleSceneAdapter>.Instance.StartPuzzle(stage, 0, mate == null ? 0 : mate.move);
				} else {
					MoveToMap();
				}
			}
			else {
				MoveToMap();
			}
		}

		void MoveToNextChapter() {
			var clearPanel = UiClear.Create();
			clearPanel.Show(chapterId, nextChapterId, (UiClear panel) => {
				ChapterInfo nextChapterInfo = SingletonMonoBehaviour<AppManager>.Instance.GetChapterInfoList().Where(s => s.id == nextChapterId).FirstOrDefault();
				// Chapter 999 is checked before nextChapterInfo is used, and it leads to the
				// splash scene.
				if (nextChapterId == 999) {
					AudioManager.StopBGM();
					UiScene<SplashScene>.LoadScene();
				} else if (nextChapterInfo.locked) {
					// The chapter id is stored before the coming-soon dialog opens, and dismissing
					// that dialog goes to the map.
					PlayerPrefs.SetInt("COMINGSOON_CHAPTER_ID", nextChapterId);
					var comingsoon = ComingSoonDialog.Create();
					comingsoon.OnDismiss += MoveToMap;
					comingsoon.Show();
					panel.Hide();
				} else {
					var request = new GetStageListRequest(nextChapterId);
					request.OnResult += ((GetStageListRequest result) => {
						var key = "map_" + nextChapterInfo.id;
						// Deleting the key makes the first-view effect play again when the new
						// chapter's scenario starts.
						PlayerPrefs.DeleteKey(key);

						nextChapterInfo.open = true;
						// From here the next stage and any later map jump use the new chapter, and
						// its first stage is read only after the stage list request has answered.
						chapterId = nextChapterId;

						nextStageId = SingletonMonoBehaviour<AppManager>.Instance.GetFirstStageInfo().id;
						MoveToNextStage(moveChapter: true);
					});
					request.Send();
				}
			});
		}

		void MoveToMap() {
			MapScene.LoadScene(chapterId, -1, clearStageId, null, true);
		}

		void NextChapter(int nextChapterId) {
			this.nextChapterId = nextChapterId;
			SendResult(stageId);
		}

		void NextStage() {
			clearStageId = stageId;
			var stage = SingletonMonoBehaviour<AppManager>.Instance.GetStageInfo(stageId);
			// With no following stage nextStageId keeps its value, so when it is 0 routing falls
			// through to the next chapter or the map.
			var nextStage = SingletonMonoBehaviour<AppManager>.Instance.NextOrderStageInfo(stage);
			if(nextStage != null) {
				this.nextStageId = nextStage.id;
			}
			SendResult(stageId);
		}

		public void BackButton() {
			// Logs the result as a back press. A game result is sent only at the end of the
			// scenario; otherwise routing starts at once.
			sendResultParameter(true);
			if (scenarioController.dialogSeq.IsEndOfScenario) {
				clearStageId = stageId;
				SendResult(stageId);
			} else {
				CompleteScenarioWithoutLog();
			}
		}

		void OnEnd() {
			clearStageId = stageId;
			SendResult(stageId);
		}

		void OnPause(object sender, EventArgs e) {
			analytics.addPauseCount();
		}

		void OnShowSkipDialog(object sender, EventArgs e) {
			SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("scenario_result", AdjustManager.EventTapName.skip, stageId.ToString());
		}

		void OnSkip(object sender, EventArgs e) {
			SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("scenario_skip_dialog", AdjustManager.EventTapName.yes, stageId.ToString());
		}

		void OnSkipClose(object sender, EventArgs e) {
			SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("scenario_skip_dialog", AdjustManager.EventTapName.no, stageId.ToString());
		}

		void SendResult(int stageId) {
			var option = new LoadingView.Option();
			option.type = LoadingView.Option.LoadingType.NONE;
			option.color = Color.clear;
			option.autoHide = false;

			// autoHide is off, so the view stays until OnSendResult hides it.
			LoadingView.Instance.Show(option);

			var gameResult = new GameResult(stageId);

			var request = new GameResultRequest(gameResult);
			request.OnResult = OnSendResult;
			request.Send();
		}

		void OnSendResult(IDictionary dic) {
			LoadingView.Instance.Hide();

			CompleteScenario();
		}

		void OnDestroy() {
			// Releases the bundle opened in LoadAssetBundle and undoes the sleep timeout change
			// from StartScene.
			AssetBundleManager.Unload(bundleName);
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
	}
}
