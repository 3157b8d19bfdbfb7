/*
 * Shows the splash view through the loading overlay, waits two seconds and then loads the title
 * scene, with handlers for the warning, agreement, refusal and terms buttons. Start prepares a
 * plain white loading option, shows the splash, unloads asset bundles, applies the 9:16 resolution
 * and hides the warning button. Every route to the title scene goes through OnMoveNextScene, which
 * loads it at most once.
 */
namespace Pelvazo.Splash.Ui {

using System;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using SolnoTec;
using SolnoTec.AssetBundles.Client;
using Pelvazo.Common.Ui;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Message;
using Pelvazo.Map.Ui;
using Pelvazo.Movie.Ui;
using Pelvazo.Title.Ui;

[Scene(name = "SplashScene")]
public class SplashScene : UiScene<SplashScene> {
	[SerializeField] private Canvas canvas;
	[SerializeField] private Transform splash;
	[SerializeField] private Transform warn;
	[SerializeField] private Button warnButton;
	[SerializeField] private Transform agree;

	/// <summary>
	/// Shared by every Show call, each of which replaces its observable, and then passed on when
	/// the title scene loads.
	/// </summary>
	private LoadingView.Option option;
	private bool isLoadingNextScene;
	
	protected	override void Start ()
	{
		base.Start ();

		option = new LoadingView.Option();
		option.type  = LoadingView.Option.LoadingType.NONE;
		option.color = Color.white;
		
		ShowSplash();

		AssetBundleManager.Unload(false);

		ScreenResolution.SetResolution_9_16();

		warnButton.gameObject.SetActive(false);
	}

	protected	override void StartScene (IDictionary param)
	{
	}


	private void ShowSplash()
	{
		Show (this.splash);

		// AddTo ties the timer to this game object, so destroying it before two seconds pass
		// cancels the move.
		Observable.Timer(System.TimeSpan.FromMilliseconds(2000))
			.Subscribe (_ => {
				ShowAgree();
			} )
			.AddTo (this.gameObject);
	}

	private void ShowAgree()
	{
		OnMoveNextScene();
	}

	private void Show(Transform view)
	{
		// On the next Update frame every child of the canvas is deactivated and then view is
		// activated, so the previous view is hidden.
		option.observable = Observable.NextFrame(FrameCountType.Update)
			.Do (x => {
				for (int i = 0; i < this.canvas.transform.childCount; ++i)
				{
					this.canvas.transform.GetChild(i).gameObject.SetActive(false);
				}
				view.gameObject.SetActive(true);
			} );
		LoadingView.Instance.Show (option);
	}

	public void OnConfirmWarn()
	{
		PlayerPrefs.SetInt ("WARNED", 1);

		ShowAgree();
		warnButton.gameObject.SetActive(false);
	}

	public void OnAgree()
	{
		AdjustManager.Instance.addEventAtButtonTap ("AGREED", AdjustManager.EventTapName.yes, "Yes");
		PlayerPrefs.SetInt ("AGREED", 1);

		OnMoveNextScene();
	}

	public void OnMoveNextScene()
	{
		if (!this.isLoadingNextScene) {
			this.isLoadingNextScene = true;
			UiScene<TitleScene>.LoadScene(option);
		}
	}

	public void OnNoAgree()
	{
		AdjustManager.Instance.addEventAtButtonTap ("AGREED", AdjustManager.EventTapName.no, "No");

		// Restarts the splash, whose timer again moves on after two seconds.
		ShowSplash();
	}

	// 利用規約、プライバシーポリシー
	public void OnRule() {
		AdjustManager.Instance.addEventAtButtonTap ("AGREED", AdjustManager.EventTapName.ok, "Show");

		WebViewPanel panel = WebViewPanel.Create ();
		panel.Show(AppManager.GetWebViewUrl("/apiWebView/termsOfService"),
		           "title_text_terms");
	}

}

}
