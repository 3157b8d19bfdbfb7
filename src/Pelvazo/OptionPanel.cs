/*
 * Drives the main options panel. Start records a display event, and every public handler records a
 * button tap under "OptionPanel", with its own name as the label, before opening its target. Some
 * targets are native panels or dialogs: coins, help, device transfer, contact, settings, the shop
 * age check, and the secondary OptionEtcPanel. The rest are WebViewPanel pages. Their URLs come
 * from AppManager.GetWebViewUrl, except the privacy policy, which uses a fixed address. The class
 * has no fields, so handlers can be called in any order and more than once.
 */
using UnityEngine;
using UnityEngine.UI;

using Pelvazo.Common.Audio;
using Pelvazo.Common.Ui;
using Pelvazo.Shop.Ui;

namespace Pelvazo
{
    namespace Map
    {
        namespace Ui
        {
            /// <summary>
            /// オプションパネルUI.
            /// </summary>
            public class OptionPanel : Pelvazo.Common.Ui.UiPanel
            {
                /// <summary>
                /// Create this instance.
                /// </summary>
                /// <returns>The create.</returns>
                public static OptionPanel Create()
                {
                    // Uses the same Resources-based creation as OptionEtcPanel.Create, but returns
                    // the concrete OptionPanel type so callers need no cast.
                    OptionPanel prefab = Resources.Load<OptionPanel>("OptionPanel");
                    return Instantiate(prefab);
                }

                /// <summary>
                /// Unity calls this before the instance's first frame, not during Instantiate, so
                /// the display event is recorded once per panel instance.
                /// </summary>
                protected override void Start()
                {
                    var audioManager = AudioManager.Instance;
                    AdjustManager.Instance.addEventAtDisplayName("OptionPanel");
                }

                /// <summary>
                /// コインパネル.
                /// </summary>
                public void OnCoinDetail()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnCoinDetail");
                    CoinPanel.Create().Show();
                }

                /// <summary>
                /// 遊び方.
                /// </summary>
                public void OnHelp()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnHelp");
                    // Opens the native HelpPanel. OnHowToPlay below carries the same summary
                    // comment but shows a web page instead, so check which handler a button is
                    // bound to.
                    HelpPanel.Create().Show();
                }

                /// <summary>
                /// クレジット.
                /// </summary>
                public void OnCredit()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnCredit");
                    WebViewPanel webView = WebViewPanel.Create();
                    webView.Show(AppManager.GetWebViewUrl("/apiWebView/credit"), "title_text_credit");
                }

                /// <summary>
                /// ゾナップ引き継ぎ.
                /// </summary>
                public void OnRegistMoveDevice()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnRegistMoveDevice");
                    RegistMoveDevicePanel.Create().Show();
                }

                /// <summary>
                /// FAQ.
                /// </summary>
                public void OnFaq()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnFaq");
                    WebViewPanel webView = WebViewPanel.Create();
                    webView.Show(AppManager.GetWebViewUrl("/apiWebView/faq"), string.Empty);
                }

                /// <summary>
                /// お問い合わせ.
                /// </summary>
                public void OnContact()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnContact");
                    // ContactPanel.Create receives null here; what that argument selects is
                    // decided inside ContactPanel.
                    ContactPanel.Create(null).Show();
                }

                /// <summary>
                /// 利用規約.
                /// </summary>
                public void OnAgreement()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnAgreement");
                    WebViewPanel webView = WebViewPanel.Create();
                    webView.Show(AppManager.GetWebViewUrl("/apiWebView/termsOfService"), "title_text_terms");
                }

                /// <summary>
                /// プライバシーポリシー.
                /// </summary>
                public void OnPolicy()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnPolicy");
                    WebViewPanel webView = WebViewPanel.Create();
                    // Unlike every other page here, the privacy policy URL is a literal rather
                    // than a path given to AppManager.GetWebViewUrl. Changes to how that method
                    // builds addresses do not reach it. OptionEtcPanel.OnPolicy uses the
                    // "/apiWebView/privacyPolicy" path instead.
                    webView.Show("http://www.company.example/etc/", string.Empty);
                }

                /// <summary>
                /// 特定商取引法に基づく表記.
                /// </summary>
                public void OnSpecificTradeLaw()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnSpecificTradeLaw");
                    WebViewPanel webView = WebViewPanel.Create();
                    // Shows the same path as OptionEtcPanel.OnSpecificTradeLaw, but without that
                    // handler's "title_text_tokutei" title key.
                    webView.Show(AppManager.GetWebViewUrl("/apiWebView/specifiedCommercialTransactions"), string.Empty);
                }

                /// <summary>
                /// 遊び方.
                /// </summary>
                public void OnHowToPlay()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnHowToPlay");
                    WebViewPanel webView = WebViewPanel.Create();
                    var url = AppManager.GetWebViewUrl("/apiWebView/howToPlayList");
                    // The how-to-play list reuses the "title_text_faq" key, while OnFaq passes no
                    // key for its own page.
                    webView.Show(url, "title_text_faq");
                }

                /// <summary>
                /// その他パネル.
                /// </summary>
                public void OnEtc()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnEtc");
                    // Opens the secondary panel. Its coin, device-transfer, terms and credit
                    // handlers, and its trade-law handler apart from the title key, duplicate ones
                    // here, and it logs under the same screen name.
                    OptionEtcPanel.Create().Show();
                }

                /// <summary>
                /// お知らせパネル.
                /// </summary>
                public void OnNotice()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnNotice");
                    WebViewPanel webView = WebViewPanel.Create();
                    var url = AppManager.GetWebViewUrl("/apiWebView/noticeList");
                    webView.Show(url, "title_text_news");
                }

                /// <summary>
                /// 設定ダイアログ.
                /// </summary>
                public void OnGameSetting()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnGameSetting");
                    // Opens OptionSettingDialog, which seeds the push switch default and applies
                    // BGM and SE volumes when they are toggled.
                    OptionSettingDialog.Create().Show();
                }

                /// <summary>
                /// Shopを開く.
                /// </summary>
                public void OnShop()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnShop");
                    // The shop button opens ShopAgeConfirmDialog rather than a shop screen; what
                    // follows is up to that dialog.
                    ShopAgeConfirmDialog.Create().Show();
                }
            }
        }
    }
}
