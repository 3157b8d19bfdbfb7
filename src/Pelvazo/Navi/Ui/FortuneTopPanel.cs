/*
 * Panel that hosts a child web view. The view is found and shown with url only once the first
 * enter animation has finished, and it is hidden before the base exit animation starts.
 */
using UnityEngine;
using Pelvazo.Common.Ui;

namespace Pelvazo.Navi.Ui {
	public class FortuneTopPanel : UiPanel {

		UIWebView webView;

		public string url = "http://google.com";

		public static UiPanel Create() {
			var prefab = Resources.Load<FortuneTopPanel>("FortuneTopPanel");
			return Instantiate(prefab);
		}

		public override void OnFirstEnterFinished() {
			webView = GetComponentInChildren<UIWebView>();
			webView.Show(url, true);
		}

		public override void StartLastExitAnimation(bool animate = true) {

			webView.Hide();

			base.StartLastExitAnimation(animate);
		}
	}
}
