/*
 * Terms agreement dialog loaded from the Resources prefab "TermsAgreeDialog". Opening the terms
 * hides the dialog until the web view exits. Agreeing calls OnSuccess, if set, and then dismisses
 * the dialog.
 */
namespace Pelvazo.Title.Ui {
using System;
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Audio;
using Pelvazo.Common.Ui;

public class TermsAgreeDialog : UiDialog
{
	public Action OnSuccess;

	public static TermsAgreeDialog Create ()
	{
		var prefab = Resources.Load<TermsAgreeDialog>("TermsAgreeDialog");
		return Instantiate(prefab);
	}

	// 利用規約、プライバシーポリシー
	public void OnRule() {
		gameObject.SetActive (false);
		AdjustManager.Instance.addEventAtButtonTap ("AGREED", AdjustManager.EventTapName.ok, "Show");

		WebViewPanel panel = WebViewPanel.Create ();
		panel.Show(AppManager.GetWebViewUrl("/apiWebView/termsOfService"),
		           "title_text_terms");
		// Brings the dialog back once the terms page is closed.
		panel.OnExited = () => {
			gameObject.SetActive(true);
		};
	}

	public void OnAgree()
	{
		if (this.OnSuccess != null)
		{
			this.OnSuccess ();
		}
		Dismiss();
	}
}

}
