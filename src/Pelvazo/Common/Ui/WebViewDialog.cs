/*
 * A dialog that shows a web page. Create instantiates the Resources prefab with a URL. The web
 * view is found and shown after the visible animation ends, and it is hidden before the dialog's
 * hide animation starts.
 */
using UnityEngine;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// WebViewDialog.
	/// </summary>
	public class WebViewDialog : UiDialog
	{
		[SerializeField]
		protected UIWebView webView;

		private string url;

		public static WebViewDialog Create(string url)
		{
			WebViewDialog prefab = Resources.Load<WebViewDialog>("WebViewDialog");
			WebViewDialog obj = GameObject.Instantiate(prefab);
			obj.url = url;
			return obj;
		}
		
		public override void OnVisivleAnimationFinished ()
		{
			webView = GetComponentInChildren<UIWebView>();
			webView.Show(url, true);
		}

		public override void StartHideAnimation (bool animate=true)
		{
			webView.Hide ();
			base.StartHideAnimation (animate);
		}
	}
}
