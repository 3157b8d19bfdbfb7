/*
 * Runs the chapter map screen. LoadScene picks the chapter and passes it, with the next-chapter
 * and cleared-stage IDs, through the parameter dictionary. StartScene then downloads chapter
 * resources and requests the stage list. When this is the latest chapter, it loads the clear-stage
 * character, and it finally loads the map bundle. A touch block covers the screen until an effect
 * or the idle path releases it. ShowEffect starts at most one effect, with rank-up taking
 * priority, and unseen news pages follow in sequence; Update refreshes the HP, coin and
 * unlimited-HP display every frame.
 */
using Six;
using System;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Ui;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Ui.Entity.Entities.Characters;
using Pelvazo.Navi.Ui;
using Pelvazo.Shop.Ui;
using Pelvazo.Tutorial.Ui;
using Pelvazo.Version;
using Pelvazo.WorldMap.Ui;

namespace Pelvazo.Map.Ui
{
	[Scene(name = "MapScene")]
	public class MapScene : UiScene<MapScene>
	{
		const string kUSERKEY_STAGE_CLEAR = "STAGE_CLEAR_";
		/// <summary>
		/// Set by the static LoadScene before each load; OnNaviClick builds its own local option
		/// instead.
		/// </summary>
		static LoadingView.Option option = default(LoadingView.Option);
		[SerializeField] private Canvas _canvas = null;
		[SerializeField] Text heart = null;
		[SerializeField] Text star = null;
		[SerializeField] Text time = null;
		[SerializeField] UnlimitedHpButton unlimitedHpButton = null;
		[SerializeField] Text chapterName = null;
		[SerializeField] Text degree = null;
		[SerializeField] Image touchBlock = null;

		/// <summary>
		/// Chapter bundle name "map_" plus the chapter ID, also used as the PlayerPrefs key marking
		/// that the chapter's first-view effect has been shown.
		/// </summary>
		string bundleName = null;
		UiMap map = null;
		UiFirstView firstViewEffect = null;
		int chapterId = 0;
		/// <summary>
		/// -1 means no chapter was just cleared; a positive value makes ShowEffect play the chapter
		/// clear effect.
		/// </summary>
		int nextChapterId = -1;
		/// <summary>
		/// -1 or 0 means no stage was just cleared.
		/// </summary>
		int clearStageId = -1;
		/// <summary>
		/// While true, UpdateInfo leaves the coin count blank; the rank-up dialog's dismiss handler
		/// resets it.
		/// </summary>
		bool isRankUpEffect = false;
		List<string> newsList = null;
		RankUpInfo rankUpInfo = null;

		public static void LoadScene(int chapterId = 0, int nextChapterId = -1, int clearStageId = -1, IDictionary param = null, bool showLoadingView = true)
		{
			if (param == null)
			{
				param = new Dictionary<string, object>();
			}

			UserInfo user = SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo();

			// A coming-soon chapter recorded by ShowChapterClearEffect wins over the requested ID
			// once it is unlocked, and its key is deleted so the switch happens once. Otherwise a
			// chapterId of 0 or less means the user's current chapter, so LoadScene() reopens the
			// last chapter, while a positive ID becomes the user's current chapter.
			int comingSoonChapterId = PlayerPrefs.GetInt("COMINGSOON_CHAPTER_ID", 0);
			var comingSoonChapterInfo = SingletonMonoBehaviour<AppManager>.Instance.GetChapterInfoList().Where(s => s.id == comingSoonChapterId).FirstOrDefault();
			if (comingSoonChapterInfo != null && !comingSoonChapterInfo.locked)
			{
				chapterId = comingSoonChapterId;
				user.chapterId = chapterId;
				PlayerPrefs.DeleteKey("COMINGSOON_CHAPTER_ID");
			}
			else if (chapterId <= 0)
			{
				chapterId = user.chapterId;
			}
			else
			{
				user.chapterId = chapterId;
			}

			param["chapter_id"] = chapterId;
			param["next_chapter_id"] = nextChapterId;
			param["clear_stage_id"] = clearStageId;

			UserInfo.SetOpeningProgress(3);

			option = new LoadingView.Option();
			// The loading view is not auto-hidden; OnLoadCharacter hides it once the map bundle
			// has loaded or failed to load.
			option.type = showLoadingView ? LoadingView.Option.LoadingType.IMAGE : LoadingView.Option.LoadingType.WHITE;
			option.color = Color.clear;
			option.autoHide = false;
			LoadScene(param, option);
		}

		void Awake()
		{
			ScreenResolution.SetResolution_9_16();
			csPushStartupLogSender.send();
		}

		protected override void StartScene(IDictionary param)
		{
			// Reads back the three values LoadScene put into the parameter dictionary.
			this.chapterId = param.GetInt("chapter_id");
			this.nextChapterId = param.GetInt("next_chapter_id");
			this.clearStageId = param.GetInt("clear_stage_id");
			// The touch block stays up until the map is ready and an effect or the idle path calls
			// ReleaseTouchBlock.
			touchBlock.gameObject.SetActive(true);

			this.bundleName = "map_" + this.chapterId;
			// firstViewEffect is created only here, under the same missing-key test that
			// ShowEffect checks before calling ShowFirstEffect, which uses it.
			if (!PlayerPrefs.HasKey(this.bundleName))
			{
				// first view effect
				firstViewEffect = UiFirstView.Create();
				firstViewEffect.Show();
			}

			UpdateResourcesPanel update = UpdateResourcesPanel.Create("chapter_" + this.chapterId);
			// Everything else waits for the resource download, and the update panel is destroyed
			// before continuing.
			update.FinishedDownload += () =>
			{
				Destroy(update.gameObject);
				DidUpdateResource(param);
			};
			update.Show();
		}

		void DidUpdateResource(IDictionary param)
		{
			// get stage list
			GetStageListRequest req = new GetStageListRequest(chapterId);
			req.OnResult = this.OnGetStageList;
			req.Send();

			if (param != null && param.Contains("launcehdFromOption"))
			{
				OptionPanel op = OptionPanel.Create();
				op.Show();
			}

			// rank up
			if (SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo().GetRankUpInfo().HaveRankUp())
			{
				isRankUpEffect = true;
			}
		}

		void OnGetStageList(GetStageListRequest req)
		{
			List<StageInfo> stageInfoList = req.stageInfoList;

			this.newsList = req.newsList;
			// Drops news IDs already seen, meaning those with a non-empty "news_" value, which
			// ShowNews writes when it opens a page.
			newsList.RemoveAll(x => 0 < PlayerPrefs.GetString("news_" + x, string.Empty).Length);

			ChapterInfo latestChapter = SingletonMonoBehaviour<AppManager>.Instance.LatestChapterInfo();

			// chapter clear
			if (latestChapter.id == chapterId)
			{
				StageInfo clearStage = null;
				// Without a cleared stage ID, the character comes from the stage flagged isLatest;
				// otherwise it comes from the cleared stage.
				if (clearStageId <= 0)
				{
					clearStage = stageInfoList.Find(x => x.isLatest);
				}
				else
				{
					clearStage = stageInfoList.Find(x => x.id == clearStageId);
				}

				// LoadCharacter passes null on a load error, so the map still loads.
				MapLoadCharacter.LoadCharacter(clearStage.mapChar, character => { this.OnLoadCharacter(stageInfoList, character); });
			}
			else
			{
				this.OnLoadCharacter(stageInfoList, null);
			}
		}

		void OnLoadCharacter(List<StageInfo> list, CharacterBaseUi character)
		{
			AssetBundleManager.LoadAssetBundle(this.bundleName, (AssetBundle ab, string error) =>
			{
				if (ab)
				{
					SingletonMonoBehaviour<LoadingView>.Instance.Hide();

					GameObject prefab = ab.LoadAsset<GameObject>(this.bundleName);
					GameObject go = Instantiate(prefab);

					go.transform.SetParent(_canvas.transform, false);
					// As first sibling, the map is drawn before, and so behind, the canvas's other
					// children.
					go.transform.SetAsFirstSibling();

					this.map = go.GetComponent<UiMap>();
					this.map.SetStageInfoList(list);
					chapterName.text = map.name;
					this.rankUpInfo = SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo().GetRankUpInfo();

					ChapterInfo latestChapter = SingletonMonoBehaviour<AppManager>.Instance.LatestChapterInfo();
					bool isLatest = latestChapter.id == this.chapterId;
					this.map.SetPlayerParams(character, isLatest);

					// show effect
					bool isEffect = this.ShowEffect();
					// A started effect releases the touch block itself and shows the news later in
					// its flow; with a pending rank-up, OnRankUp does both.
					if (!isEffect && !rankUpInfo.HaveRankUp())
					{
						// release touch block
						ReleaseTouchBlock();

						// show news
						ShowNews();
					}

					if (rankUpInfo.HaveRankUp())
					{
						// rank up effect
						StartCoroutine(this.OnRankUp());
					}
				}
				else
				{
					// No map to show: the screen is freed so the HUD still answers.
					SingletonMonoBehaviour<LoadingView>.Instance.Hide();
					ReleaseTouchBlock();
				}
			});

			// Debug builds bind the debug button to grant 1000 coins.
			if (AppManager.IsDebuggable())
			{
				SingletonMonoBehaviour<MapDebug>.Instance.OnClick = () =>
				{
					new AddCoinsRequest(1000).Send();
				};
			}
		}

		/// <summary>
		/// Shows one unseen news page at a time. The first ID is removed, its page opened and
		/// marked seen, and the page's dismiss calls ShowNews again. For example, with [a, b], page
		/// a shows, then b, and after b is dismissed the list is empty and callback runs once.
		/// </summary>
		private void ShowNews(System.Action callback = null)
		{
			if (this.newsList != null && 0 < this.newsList.Count)
			{
				string newsId = this.newsList[0];
				this.newsList.RemoveAt(0);
				WebViewDialog webView = WebViewDialog.Create(AppManager.GetWebViewUrl(newsId));
				webView.OnDismiss = () => { this.ShowNews(callback); };
				webView.Show();
				PlayerPrefs.SetString("news_" + newsId, System.DateTime.Now.ToString());
				PlayerPrefs.Save();
			}
			else
			{
				if (callback != null)
				{
					callback();
				}
			}
		}

		/// <summary>
		/// Returns true when it started an effect that takes over the flow, and false when the
		/// caller should show news itself. Without a rank-up, the order is chapter clear, then
		/// first visit, then stage clear. With a rank-up, it handles only a cleared stage whose
		/// next stage is the latest and whose marker key is unset. In that case it places the
		/// player there without animation and leaves the key unset, so the stage clear effect can
		/// still play after the rank-up.
		/// </summary>
		bool ShowEffect()
		{
			if (!this.rankUpInfo.HaveRankUp()) // rank up がある場合は下位のエフェクトを出さない
			{
				if (0 < this.nextChapterId)
				{
					this.ShowChapterClearEffect();
					return true;
				}
				else if (!PlayerPrefs.HasKey(this.bundleName))
				{
					// Marks the first visit before showing it, so the effect plays once per
					// chapter unless the key is deleted, as ShowChapterClearEffect does for the
					// next chapter.
					PlayerPrefs.SetInt(this.bundleName, 1);
					this.ShowFirstEffect(this.chapterId);
					return true;
				}
				else if (0 < this.clearStageId)
				{
					// stage clear
					this.ShowStageClearEffect();
					return true;
				}
			}
			else
			{
				if (0 < this.clearStageId)
				{
					// rankup時
					string key = kUSERKEY_STAGE_CLEAR + this.clearStageId;
					if (!PlayerPrefs.HasKey(key)) // rankUp時は StageClear => 人物の移動 によって Hasをつける
					{
						if (this.map.GetNextStageId(clearStageId) == this.map.GetLatestStageId())
						{
							this.map.SetCurrentStage(clearStageId); // 現在位置になるようにする
							this.map.SetPlayerStage(clearStageId);
							this.map.GetNewStages(clearStageId); // matryoshka対策
							return true;
						}
					}
				}
			}

			return false;
		}

		void ShowChapterClearEffect()
		{
			ReleaseTouchBlock();

			UiClear uiClear = UiClear.Create();
			uiClear.Show(this.chapterId, this.nextChapterId, clearPanel =>
			{
				ChapterInfo nextChapterInfo = SingletonMonoBehaviour<AppManager>.Instance.GetChapterInfoList().Where(s => s.id == this.nextChapterId).FirstOrDefault();
				// A locked next chapter is stored as coming soon, and LoadScene switches to it on
				// a later load once it is unlocked.
				if (nextChapterInfo.locked)
				{
					// チャプターセレクト画面へ
					PlayerPrefs.SetInt("COMINGSOON_CHAPTER_ID", this.nextChapterId);
					ComingSoonDialog comingSoonDialog = ComingSoonDialog.Create();
					comingSoonDialog.Show();
					clearPanel.Hide();
				}
				else
				{
					// キャラクター移動へ
					string key = "map_" + nextChapterInfo.id;
					PlayerPrefs.DeleteKey(key);
					nextChapterInfo.open = true;
					// Reloads into the next chapter with the white loading view; with
					// nextChapterId -1 and that chapter's first-visit key deleted, the new load
					// shows the first-view effect.
					MapScene.LoadScene(this.nextChapterId, -1, -1, null, false);
				}
			});
		}

		void ShowFirstEffect(int chapterId)
		{
			ReleaseTouchBlock();

			// Chains the first-view effect, unseen news and the chapter's how-to tutorial, then
			// opens the first stage's dialog only if stage select is focused on that stage.
			this.firstViewEffect.Show(chapterId, delegate ()
			{
				this.ShowNews(() =>
				{
					TutorialDialog.ShowTrigger("maphowto_" + chapterId, () =>
					{
						if (map.GetFirstStageId() == SingletonMonoBehaviour<UiStageSelect>.Instance.FocusStage.stageId)
						{
							SingletonMonoBehaviour<UiStageSelect>.Instance.FocusStage.ShowDialog();
						}
					});
				});
			});
		}

		void ShowStageClearEffect()
		{
			ReleaseTouchBlock();

			string key = kUSERKEY_STAGE_CLEAR + this.clearStageId;
			UiStage clearStage = map.GetStage(clearStageId);

			// 一回目のみ表示
			if (!PlayerPrefs.HasKey(key))
			{
				if (this.map.GetNextStageId(clearStageId) == this.map.GetLatestStageId())
				{
					PlayerPrefs.SetInt(key, 1);
					// Types P and R open the new stage and type S moves the player; each calls
					// CharacterMoved when done.
					switch (clearStage.stageType)
					{
						// 特殊ステージの場合は特殊ステージの演出
						case StageInfo.StageType.P:
						case StageInfo.StageType.R:
							map.NewStageOpen(clearStageId, this.CharacterMoved);
							break;
						// 通常ステージの場合は足踏み
						case StageInfo.StageType.S:
							map.PlayerMove(clearStageId, this.CharacterMoved);
							break;

					}
					return;
				}
			}
			// A replayed or older stage shows no effect, so the news shows now.
			this.ShowNews();
		}

		void CharacterMoved(UiStage stage)
		{
			// After the news, the moved-to stage becomes current in stage select and its dialog
			// opens.
			this.ShowNews(() =>
			{
				SingletonMonoBehaviour<UiStageSelect>.Instance.SetCurrentStage(stage);
				stage.ShowDialog();
			});
		}

		void Update()
		{
			this.UpdateInfo();
		}

		void UpdateInfo()
		{
			UserInfo userInfo = SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo();
			if (userInfo != null)
			{
				DateTime cdt = userInfo.currentDatetime;
				int hp = userInfo.hp;
				// 本来のdatetime差
				TimeSpan t = DateTime.Now - cdt;
				if (0 < t.Ticks)
				{
					// 回復できるhp分を取得
					int addHp = (int)(t.TotalSeconds / userInfo.recoverySpan);
					hp = Mathf.Clamp(userInfo.hp + Mathf.Max(addHp, 0), 0, userInfo.maxHp);
					// 次にHPが回復するまでの時間
					DateTime nextHpDate = cdt.AddSeconds(userInfo.recoverySpan * (addHp + 1));
					t = nextHpDate - DateTime.Now;
					// HPが最大値未満なら
					if (hp < userInfo.maxHp)
					{
						// Formats the remaining seconds as minutes and seconds by adding them to
						// DateTime zero.
						this.time.text = new DateTime(0).AddSeconds(Mathf.Abs((float)t.TotalSeconds)).ToString("mm:ss");
					}
					else
					{
						time.text = "<size=21>まんたん</size>";
					}
				}
				else
				{
					time.text = "<size=21>まんたん</size>";
				}
				heart.text = hp + string.Empty;
				degree.text = userInfo.degree;
				if (this.isRankUpEffect)
				{
					// 演出の時に隠すためチャリン数を空欄にする
					this.star.text = string.Empty;
				}
				else
				{
					star.text = userInfo.totalCoins + string.Empty;
				}

				// Hp消費なしボタンの表示
				if (0 < userInfo.unlimitedHp)
				{
					// unlimitedHp holds an expiry as Unix time, and the seconds left are measured
					// against the device date.
					DateTime unlimitedHpExpDateTime = DateTimeUtils.FromUnixTime(userInfo.unlimitedHp);
					DateTime now = csTimeChecker.getInstance.getDeviceDate();
					long left = (long)(unlimitedHpExpDateTime - now).TotalSeconds;
					long leftHp = unlimitedHpButton.SetLeft(left);
					// Once the button reports nothing left, zeroing unlimitedHp makes later frames
					// show the standby state.
					if (leftHp <= 0)
					{
						// 終了
						userInfo.unlimitedHp = 0;
					}
				}
				else
				{
					unlimitedHpButton.SetStanby();
				}
			}
		}

		IEnumerator OnRankUp()
		{
			// Waits one frame before starting the rank-up flow.
			yield return null;
			this.ReleaseTouchBlock();
			// チュートリアル
			if (this.rankUpInfo.tutorialList != null)
			{
				// Each tutorial is shown and awaited until dismissed before the next one; a null
				// dialog from Create is skipped.
				foreach (TutorialInfo tutorialInfo in this.rankUpInfo.tutorialList)
				{
					TutorialDialog tutorialDialog = TutorialDialog.Create(tutorialInfo, false);
					if (tutorialDialog != null)
					{
						bool isFinished = false;
						tutorialDialog.OnDismiss += () => { isFinished = true; };
						tutorialDialog.Show();
						while (!isFinished)
						{
							yield return null;
						}
					}
				}
			}
			RankUpDialog rankUpDialog = RankUpDialog.Create(this.rankUpInfo);
			rankUpDialog.OnDismiss += () =>
			{
				// Clearing the rank-up info and the flag lets the coin count show again after
				// UpdateInfo kept it blank.
				this.rankUpInfo.Clear();
				this.isRankUpEffect = false;
				this.star.text = SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo().totalCoins + string.Empty;
				// After the rank-up is cleared, ShowEffect runs the normal effects that were held
				// back; without one, the held news shows.
				if (!this.ShowEffect())
				{
					this.ShowNews();
				}
			};
			rankUpDialog.Show();
		}

		void OnDestroy()
		{
			// Releases the chapter bundle loaded under bundleName.
			AssetBundleManager.Unload(bundleName);
		}

		void ReleaseTouchBlock()
		{
			touchBlock.gameObject.SetActive(false);
		}

		public void OnOptionClick()
		{
			OptionPanel op = OptionPanel.Create();
			op.Show();
		}

		public void OnWorldMapClick()
		{
			UiScene<WorldMapScene>.LoadScene();
		}

		public void OnNaviClick()
		{
			// A local option, separate from the static field, using the scene loading type, and
			// not auto-hidden.
			var option = new LoadingView.Option();
			option.type = LoadingView.Option.LoadingType.SCENE;
			option.color = Color.clear;
			option.autoHide = false;
			NaviScene.LoadScene(null, option);
		}

		public void OnUnlimitedHeartClick()
		{
			UnlimitedHpDialog.Create().Show();
		}

		public void OnStarClick()
		{
		}

		public void OnHeartClick()
		{
			ShopAgeConfirmDialog.Create().Show();
		}
	}
}
