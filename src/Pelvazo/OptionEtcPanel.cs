/*
 * Backs the secondary options panel, and keeps no state between calls. Each public handler records
 * a button tap through AdjustManager, with its own name as the label, before opening something.
 * Coin details and device transfer open their own panels. OnRefreshData leaves the current scene
 * and loads UpdateScene. The other handlers create a WebViewPanel and show the URL that AppManager
 * builds from a fixed path, with a title key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Pelvazo.Common.Ui;

namespace Pelvazo
{
    namespace Map
    {
        namespace Ui
        {
            /// <summary>
            /// その他パネルUI.
            /// </summary>
            public class OptionEtcPanel : Pelvazo.Common.Ui.UiPanel
            {
                /// <summary>
                /// Create this instance.
                /// </summary>
                /// <returns>The create.</returns>
                public static Pelvazo.Common.Ui.UiPanel Create()
                {
                    // Loads the prefab named "OptionEtcPanel" from a Resources folder and returns
                    // a new copy. If the name matches no prefab, Load returns null and Instantiate
                    // throws.
                    OptionEtcPanel prefab = Resources.Load<OptionEtcPanel>("OptionEtcPanel");
                    return Instantiate(prefab);
                }

                /// <summary>
                /// コインパネル.
                /// </summary>
                public void OnCoinDetail()
                {
                    // The tap is logged under "OptionPanel", the same screen name the parent
                    // OptionPanel uses. The screen name alone therefore does not tell the two
                    // panels apart; only the third argument separates the handlers.
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnCoinDetail");
                    CoinPanel.Create().Show();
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
                /// 利用規約.
                /// </summary>
                public void OnAgreement()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnAgreement");
                    // Each page follows the same two steps: create a WebViewPanel, then show the
                    // URL AppManager.GetWebViewUrl derives from a relative path, together with a
                    // localization title key.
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
                    webView.Show(AppManager.GetWebViewUrl("/apiWebView/privacyPolicy"), "title_text_privacypolicy");
                }

                /// <summary>
                /// 特定商取引法に基づく表記.
                /// </summary>
                public void OnSpecificTradeLaw()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnSpecificTradeLaw");
                    WebViewPanel webView = WebViewPanel.Create();
                    webView.Show(AppManager.GetWebViewUrl("/apiWebView/specifiedCommercialTransactions"), "title_text_tokutei");
                }
                /// <summary>
                /// 資金決済法に基づく表記.
                /// </summary>
                public void FundSettlementLaw()
                {
                    // This handler's name has no On prefix, and that name is also the label logged
                    // here. Button bindings and analytics must use "FundSettlementLaw" exactly.
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "FundSettlementLaw");
                    WebViewPanel webView = WebViewPanel.Create();
                    webView.Show(AppManager.GetWebViewUrl("/apiWebView/fundSettlementMethod"), "title_text_sikin");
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
                /// データ更新し直す.
                /// </summary>
                public void OnRefreshData()
                {
                    AdjustManager.Instance.addEventAtButtonTap("OptionPanel", AdjustManager.EventTapName.ok, "OnRefreshData");
                    // This handler opens no panel; it replaces the current scene with UpdateScene.
                    // The dictionary key must match exactly what the receiving scene looks up.
                    LoadingView.Option option = new LoadingView.Option();
                    option.type = LoadingView.Option.LoadingType.NONE;
                    option.color = Color.white;
                    var source = new Dictionary<string, object>();
                    source.Add("launcehdFromOption", true); ///< 他のシーンのロードから遷移したかどうかのフラグ
                    UiScene<Update.Ui.UpdateScene>.LoadScene(option, source);
                }
            }
        }
    }
}
