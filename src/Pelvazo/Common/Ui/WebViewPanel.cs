/*
 * A panel that shows web content under a title image chosen by sprite name. Show stores the URL
 * and an optional POST body before the panel appears. After the first enter animation, the web
 * view either loads the URL or, when a body is given, sends a POST request and shows the returned
 * HTML. The web view is hidden before the panel's last exit animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using System.Collections.Generic;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// WebViewPanel.
	/// </summary>
	public class WebViewPanel : UiPanel
	{
		[SerializeField]
		private List<Sprite> titleSprits;

		[SerializeField]
		public Image title;

		[SerializeField]
		protected UIWebView webView;

		private string url;
		private string body;

		public static WebViewPanel Create(){
			WebViewPanel prefab = Resources.Load<WebViewPanel>("WebViewPanel");
			return GameObject.Instantiate (prefab);
		}

		public void Show(string url, string title="", string body=null)
		{
			this.url = url;
			this.body = body;
			
			Show();

			// Find returns null when no sprite has this name, so the default empty title normally
			// leaves the image without a sprite.
			this.title.sprite = titleSprits.Find(x=>x.name == title);
			this.title.SetNativeSize();
		}
		
		public override void OnFirstEnterFinished ()
		{
			webView = GetComponentInChildren<UIWebView>();
			if(!string.IsNullOrEmpty(body))
			{
				WebViewPostRequest request = new WebViewPostRequest(url, body);
				request.OnResult = (a, b)=>{
					this.webView.ShowHTMLString(a, b);
				};
				request.Send();
			}
			else
			{
				webView.Show(url, true);
			}
		}
		
		public override void StartLastExitAnimation (bool animate=true)
		{
			webView.Hide ();
			base.StartLastExitAnimation (animate);
		}
	}
}
