/*
 * Help menu panel whose buttons each open a new web view panel or, for device transfer, a
 * registration panel. Most pages pass a server path through AppManager.GetWebViewUrl together with
 * a title key, while the policy page passes a fixed absolute address instead. Scrolling stays off
 * from Awake until OnFirstEnterFinished is called.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Ui;

namespace Pelvazo.Map.Ui
{
    public class HelpPanel : UiPanel
    {
		ScrollRect scrollRect = null;

        public static UiPanel Create()
        {
			HelpPanel prefab = Resources.Load<HelpPanel>("HelpPanel");
			return Instantiate(prefab);
        }

		protected override void Awake()
		{
			base.Awake();

			// Takes the first ScrollRect among the children and disables it, so the list cannot be
			// scrolled before OnFirstEnterFinished turns it back on.
			this.scrollRect = GetComponentInChildren<ScrollRect>();
			this.scrollRect.enabled = false;
		}

		public override void OnFirstEnterFinished()
		{
			this.scrollRect.enabled = true;
		}

        public void OnCredit()
        {
            var panel = WebViewPanel.Create();
            panel.Show(AppManager.GetWebViewUrl("/apiWebView/credit"), "title_text_credit", null);
        }

        public void OnFaq()
        {
            var panel = WebViewPanel.Create();
            // The FAQ page is shown with an empty title key.
            panel.Show(AppManager.GetWebViewUrl("/apiWebView/faq"), string.Empty, null);
        }

        public void OnContact()
        {
            var panel = WebViewPanel.Create();
            panel.Show(AppManager.GetWebViewUrl("/apiWebView/inquiry"), "title_text_contact", "aaaaa");
        }

        public void OnTermsOfService()
        {
            var panel = WebViewPanel.Create();
            panel.Show(AppManager.GetWebViewUrl("/apiWebView/termsOfService"), "title_text_terms", null);
        }

        public void OnPolicy()
        {
			var panel = WebViewPanel.Create();
			panel.Show("http://www.publisher.example/etc/", "title_text_privacypolicy", null);
        }

        public void OnSpecifiedCommercialTransactions()
        {
            var panel = WebViewPanel.Create();
            panel.Show(AppManager.GetWebViewUrl("/apiWebView/specifiedCommercialTransactions"), "title_text_tokutei", null);
        }

        public void OnFundSettlementMethod()
        {
            var panel = WebViewPanel.Create();
            panel.Show(AppManager.GetWebViewUrl("/apiWebView/fundSettlementMethod"), "title_text_sikin", null);
        }

		public void OnRegistMoveDevice()
		{
			RegistMoveDevicePanel.Create().Show();
		}
    }
}
