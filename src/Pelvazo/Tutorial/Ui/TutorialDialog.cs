/*
 * Shows a tutorial as pages built from a JSON asset in the "tutorial" asset bundle. Create copies
 * the id and key and removes the trigger entry from user info. Start sends a start request, and
 * its result fades the dialog in and loads the asset. The loaded asset sits in a static field that
 * pages read their sprites from, and it is cleared on Dismiss. Closing sends a result request and
 * dismisses when it returns; the bundle is unloaded on destroy unless the dialog was opened as
 * how-to-play.
 */
namespace Pelvazo.Tutorial.Ui {

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Ui;

public class TutorialDialog : UiDialog {

	[SerializeField] private Image title;
	[SerializeField] private CanvasGroup canvas;
	[SerializeField] private PagingScrollViewController pager;
	[SerializeField] private GameObject tutorialContent;
	[SerializeField] private GameObject tutorialPagePrefab;

	public static TutorialDataAsset TutorialAsset {
		get
		{
			return tutorialAsset;
		}
	}

	/// <summary>
	/// Shared across instances, so the most recent load wins. TutorialPage.Init reads it, so it
	/// must be set before pages are built.
	/// </summary>
	private static TutorialDataAsset tutorialAsset;
	private string bundleName = "tutorial";

	private int tutorialId;
	private string tutorialKey;
	private bool isHowToPlay;

	public static TutorialDialog Create(TutorialInfo tutorialInfo, bool isHowToPlay = false) 
	{
		TutorialDialog prefab = Resources.Load<TutorialDialog>("TutorialDialog");
		TutorialDialog dialog = Instantiate(prefab);
		dialog.tutorialId 	= tutorialInfo.tutorialId;
		dialog.tutorialKey	= tutorialInfo.tutorialKey;
		dialog.isHowToPlay	= isHowToPlay;

		// Removed as soon as the dialog is created, before it is shown or finished.
		AppManager.Instance.GetUserInfo().RemoveTriggerTutorialInfo(tutorialInfo.tutorialKey);
		return dialog;
	}


	public static TutorialDialog ShowTrigger (string key, System.Action callback = null)
	{
		TutorialInfo tutorialInfo = AppManager.Instance.GetUserInfo().GetTriggerTutorialInfo(key);

		if (tutorialInfo != null)
		{
			Debug.Log("show trigger tutorial:" + tutorialInfo.tutorialKey);
			TutorialDialog dialog = TutorialDialog.Create (tutorialInfo);
			dialog.OnDismiss = callback;
			dialog.Show();
			return dialog;
		}
		// With no trigger entry, callback runs at once and null is returned, so callers get the
		// callback either way.
		Debug.Log("not found trigger tutorial:" + key);
		if (callback != null)
		{
			callback.Invoke();
		}
		return null;
	}

	// Use this for initialization
	private void Start () 
	{
		// Kept invisible until the start request returns and the fade-in begins.
		this.canvas.alpha = 0;

		TutorialStartRequest request = new TutorialStartRequest(this.tutorialId);
		request.OnResult = OnStartResult; 
		request.Send();
	}

	protected override void OnDestroy ()
	{
		if(!this.isHowToPlay)
			AssetBundleManager.Unload(this.bundleName);

		base.OnDestroy ();
	}

	private void OnStartResult(IDictionary obj)
	{
		// Example: a how-to-play dialog fades in at once and any other after 0.65 s, both over 0.5
		// s.
		float delay = isHowToPlay ? 0.0f : 0.65f;
		this.canvas.DOAlpha(0, 1.0f, 0.5f).SetDelay(delay);
		LoadAssetBundle(this.tutorialKey);
	}

	private void LoadAssetBundle(string tutorialKey)
	{
		this.bundleName = "tutorial";
		// Example: key abc loads asset tutorial_abc.
		string assetName = "tutorial_" + tutorialKey;

		AssetBundleManager.LoadAssetBundle(this.bundleName,
				delegate(bool loaded) {
					// A failed load leaves the dialog without pages; it can still be closed.
					if (!loaded) return;
					tutorialAsset = AssetBundleManager.Load<TutorialDataAsset>(this.bundleName, assetName);
					ConfigureTutorial(tutorialAsset.json);
				}
			);
	}

	private void ConfigureTutorial(JSONObject tutorial)
	{
		JSONObject dialogs = tutorial["dialogs"];

		title.gameObject.SetActive(false);
		string titleImage = tutorial["title"] == null ? string.Empty : tutorial["title"].str;
		if (!string.IsNullOrEmpty(titleImage))
		{
			Sprite titleSprite = tutorialAsset.GetLocalSprite(titleImage);
			if (titleSprite != null)
			{
				title.gameObject.SetActive(true);
				title.sprite = titleSprite;
				title.SetNativeSize();
			}
		}

		// Horizontal scrolling and page touch are on only with two or more pages, and the grid
		// constraint count equals the page count.
		bool multiPage = 1 < dialogs.Count;
		this.pager.CachedScrollRect.horizontal = multiPage;
		this.tutorialContent.GetComponent<GridLayoutGroup>().constraintCount = dialogs.Count;

		for (int i = 0; i < dialogs.Count; ++i)
		{
			var page = CreatePage(dialogs[i]);
			// Example: the eighth page, i 7, is named TutorialPage007.
			page.name = "TutorialPage" + i.ToString("000");
			page.SetTouchEnable(multiPage);
		}
	}

	private TutorialPage CreatePage(JSONObject dialog)
	{
		string thumbnail	= dialog["thumbnail"] == null ? null : dialog["thumbnail"].str;
		string text			= dialog["text"] == null ? null : dialog["text"].str;

		TutorialPage page = Instantiate<GameObject>(this.tutorialPagePrefab).GetComponent<TutorialPage>();
		page.transform.SetParent(this.tutorialContent.transform, false);

		page.Init(thumbnail, text);

		return page;
	}

	public void OnCloseTutorial()
	{
		TutorialResultRequest request = new TutorialResultRequest(this.tutorialId);
		request.OnResult = OnResultResult; 
		request.Send();
	}

	private void OnResultResult(IDictionary obj)
	{
		Dismiss();
	}

	public override void Dismiss()
	{
		TutorialDialog.tutorialAsset = null;
		base.Dismiss();
	}
}

}
