/*
 * Inquiry form dialog. Create loads the ContactPanel prefab from Resources, instantiates it and
 * may bind a ChargeCoinRequest. OnClick checks that mail and body are filled and that the address
 * passes IsValidEmailAddress, showing an alert and stopping at the first failure; only then does
 * it send a ContactRequest. A reply sets send and shows a notice whose dismissal closes the panel.
 * When the hide animation ends, a bound request gets OnResult(false) if the inquiry was sent, or
 * is sent again if not.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Pelvazo.Common.Ui
{
    public class ContactPanel : UiDialog
    {
        [SerializeField]private InputField mail;
        [SerializeField]private InputField body;

        ChargeCoinRequest request;
        /// <summary>
        /// Set only in OnResponce; OnHideAnimationFinished uses it to decide whether the bound
        /// charge request is ended or sent again.
        /// </summary>
        bool send = false;

        public static ContactPanel Create(ChargeCoinRequest request = null)
        {
            var obj = Resources.Load<ContactPanel>("ContactPanel");
            obj = Instantiate<ContactPanel>(obj);
            obj.request = request;
            return obj;
        }

        void Start()
        {
            mail.shouldHideMobileInput = false;
            body.shouldHideMobileInput = true;
        }

        public void OnClick()
        {
            if (string.IsNullOrEmpty(mail.text))
            {
                UiAlertDialog.Create(string.Empty, "メールアドレスを入力してください", "確認").Show();
                return;
            }
            if (string.IsNullOrEmpty(body.text))
            {
                UiAlertDialog.Create(string.Empty, "内容を入力してください", "確認").Show();
                return;
            }
            if(!IsValidEmailAddress(mail.text))
            {
                UiAlertDialog.Create(string.Empty, "メールアドレスが正しくありません", "確認").Show();
                return;
            }

            var req = new ContactRequest(mail.text, body.text);
            req.OnResult = OnResponce;
            req.Send();
        }

        public bool IsValidEmailAddress (string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }
 
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");
            return regex.IsMatch(s) && !s.EndsWith(".");
        }

            

        void OnResponce(object res)
        {
            send = true;
            var confirm = UiAlertDialog.Create(string.Empty, "お問い合わせを\n送りました", "OK");
            confirm.OnDismiss = () =>
            {
                Dismiss();
            };
            confirm.Show();
        }

        public override void OnHideAnimationFinished()
        {
            base.OnHideAnimationFinished();

            if (request != null)
            {
                if (send)
                {
                    request.OnResult(false);
                }
                else
                {
                    request.Send();
                }
            }
        }
    }
}
