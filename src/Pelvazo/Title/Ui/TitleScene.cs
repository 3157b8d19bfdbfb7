/*
 * Runs the title screen: a pulsing start button, intro-then-loop music and, if the "AGREED"
 * preference is missing, the terms dialog. A start tap, handled once per scene, fades the buttons
 * and runs a chain of requests in order: login, push registration, chapter list, coin list, store
 * setup, then status. The status result starts the resource check. If opening progress is not yet
 * set, the opening movie plays during the download, and whichever of the movie and the download
 * ends last calls OnNextScene.
 */
namespace Pelvazo.Title.Ui {
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using SolnoTec;
using Pelvazo.Common.Audio;
using AudioManager = Pelvazo.Common.Audio.AudioManager;
using Pelvazo.Common.Ui;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Message;
using Pelvazo.Map.Ui;
using Pelvazo.Movie.Ui;
using Pelvazo.Scenario.Ui;
using Pelvazo.Opening.Ui;
using Pelvazo.Update.Ui;
using Pelvazo.TryMoveDevice.Ui;

[RequireComponent (typeof (OpenIABManager))]
[Scene(name = "TitleScene")]
public class TitleScene : UiScene<TitleScene>
{
	private OpenIABManager iabManager;

	[SerializeField]
	private Button startButton;
	[SerializeField]
	private Button deviceButton;

	[SerializeField]
	private AudioClip bgmIntro;
	[SerializeField]
	private AudioClip bgmLoop;

	[SerializeField]
	private UpdateResourcesPanel updateResources;

	[SerializeField]
	private MoviePlayFromTitle moviePlay;

	private Tween tween;

	/// <summary>
	/// Never reset, so start runs at most once for this scene instance.
	/// </summary>
	private bool isTapStarted = false;
	
	protected override void StartScene (IDictionary param)
	{
		base.StartScene(param);

		var image = startButton.transform.Find("Image").GetComponent<Image>();
		image.SetAlpha(0.0f);
		// Loops the start image's alpha tween back and forth until OnStartClick kills it.
		tween = image
			.DOAlpha(0.0f, 1.0f, 1.0f)
			.SetEase(Ease.InOutQuad)
			.SetLoops(int.MaxValue, LoopType.Yoyo);

		iabManager = GetComponent<OpenIABManager>();

		AudioManager.Instance.PlayBGM(bgmIntro, bgmLoop);

		ShowAgree();
	}

	public void OnTryMoveDeviceClick()
	{
    	TryMoveDeviceDialog move = TryMoveDeviceDialog.Create();
		// A successful device move starts the game the same way a tap on start does.
		move.OnSuccess += delegate {
			OnStartClick();
		};
		move.Show ();		
	}

	public void OnStartClick()
	{
		if (this.isTapStarted)
			return;
		this.isTapStarted = true;

		if (this.tween != null)
		{
			this.tween.Kill();
			this.tween = null;
		}

		var startImage = startButton.transform.Find("Image").GetComponent<Image>();
		var deviceImage = deviceButton.GetComponent<Image>();
		var sequence = DOTween.Sequence();
		sequence
			.Append(startImage.transform.DOScale(1.1f, 0.3f).SetEase(Ease.OutQuad))
			.Join(startImage.DOAlpha(1.0f, 0.0f, 0.3f))
			.Join(deviceImage.DOAlpha(1.0f, 0.0f, 0.3f));

		this.LoginRequest ();
	}

	private void LoginRequest ()
	{
		LoadingView.Option option = new LoadingView.Option();
		option.type = LoadingView.Option.LoadingType.NOW_LOADING;
		option.color = new Color(0,0,0,0.3f);
		// With autoHide off, the overlay stays up through the whole request chain until
		// OnStatusResult hides it.
		option.autoHide = false;
		LoadingView.Instance.Show (option);

		LoginRequest request = new LoginRequest();
		request.OnResult = OnLoginSuccess; 
		request.Send ();
	}

	private void OnLoginSuccess (UserInfo info) 
	{
		PushNotification.Instance.regist("YOUR_PUSH_SENDER_ID");

		GetChapterListRequest request = new GetChapterListRequest();
		request.OnResult = OnChapterListResult; 
		request.Send();
	}

	private void OnChapterListResult (List<ChapterInfo> list)
	{
		GetCoinListRequest request = new GetCoinListRequest();
		request.option.color = new Color(0,0,0,0.3f);
		request.OnResult = OnCoinResult; 
		request.Send ();
	}

	// プレビューコイン情報リクエスト
	private void OnCoinResult(Dictionary<string, object> items)
	{
		this.iabManager.onPurchaseFinished = this.OnPurchaseFinished;
		this.iabManager.Initialize (items);
	}

	private void OnPurchaseFinished(bool result)
	{
		// Status is requested after store setup, whatever result is reported.
		GetStatusRequest request = new GetStatusRequest ();
		request.OnResult = OnStatusResult; 
		request.Send ();
	}
	
	private void OnStatusResult(UserInfo info)
	{
		LoadingView.Instance.Hide();

		// アセット更新チェック
		updateResources.CheckResources ("assets");
			
        // 開始した時点でムービー再生or更新画面へ遷移する.
		updateResources.DidStartDownload = () => {
			// On download start with no opening progress, the movie plays, receives download
			// percentages, and the progress panel appears after one second; otherwise the panel
			// shows at once.
			var progress = UserInfo.GetOpeningProgress ();
			if (progress <= 0) {
				this.moviePlay.PlayVideo ();
				this.updateResources.UpdateProgress += this.moviePlay.SetProgressPercent; 	
				this.moviePlay.FinishedPlayed = delegate {
					// Unhooks the progress feed so later percentages no longer go to the movie.
					this.updateResources.UpdateProgress -= this.moviePlay.SetProgressPercent; 
					// The end of the movie moves on only if the download is done; otherwise
					// FinishedDownload does it.
					if (this.updateResources.IsDownloadFinished && !this.moviePlay.IsVideoPlaying) {
						OnNextScene ();
					}
				};

				var task = new TimerTask (1.0f);
				task.Finished += delegate(bool manual) {
					this.updateResources.ShowProgressPanel ();
				};
				task.Start();
				
			} else {
				this.updateResources.ShowProgressPanel ();
			}
		};
			
		updateResources.FinishedDownload = () => {
			// The end of the download moves on only if the movie is not playing; otherwise
			// FinishedPlayed does it.
			if (this.updateResources.IsDownloadFinished && !this.moviePlay.IsVideoPlaying) {
				OnNextScene();
			}
		};
	}

	void OnDestroy()
	{
		// BGMを停止.
		AudioManager.StopBGM();		
	}

	private void OnNextScene()
	{	
		var info = AppManager.Instance.GetUserInfo ();
		
		LoadingView.Option option = new LoadingView.Option();
		option.color = Color.white;
		option.autoHide = false;
		option.type = LoadingView.Option.LoadingType.NONE;
		
		// UpdateScene is requested first, then a further scene load is chosen below from the user
		// state.
		UiScene<UpdateScene>.LoadScene(option);
		
		// Routing: needInit above 0 clears local data and opens OpeningScene; otherwise opening
		// progress 0 or less gives MovieScene, 1 gives OpeningScene, 2 gives ScenarioScene, and 3
		// or more gives MapScene at the user's chapter.
		if (info.needInit > 0) {
			// ローカルも消しておく
			PlayerPrefsManager.DeleteLocalUserData();
			OpeningScene.LoadScene (null, null);
		} else {
			int opening = UserInfo.GetOpeningProgress ();
			
			if (opening <= 0) {
				UiScene<MovieScene>.LoadScene();
			} else if (opening == 1) {
				OpeningScene.LoadScene (null, null);
			} else if (opening == 2) {
				ScenarioScene.LoadScene (90, 1, true, false, null);
			} else {
				MapScene.LoadScene (info.chapterId,-1,-1,null,true);
			}
		}
	}

	private void ShowAgree()
	{
		// Only the key's presence counts; its value is not read.
		if (!PlayerPrefs.HasKey ("AGREED"))
		{
			AdjustManager.Instance.addEventAtDisplayName ("AGREED");
			var termsAgreeDialog = TermsAgreeDialog.Create ();
			termsAgreeDialog.OnSuccess += OnAgree;
			termsAgreeDialog.Show ();
		}
	}

	public void OnAgree()
	{
		AdjustManager.Instance.addEventAtButtonTap ("AGREED", AdjustManager.EventTapName.yes, "Yes");
		PlayerPrefs.SetInt ("AGREED", 1);
	}

}

}
