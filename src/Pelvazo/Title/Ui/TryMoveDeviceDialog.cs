/*
 * Dialog that moves an account onto this device from an ID and a password. OnSend checks that both
 * fields are filled and sends TryMoveDeviceRequest. On success OnTryMoveDeviceResult stores the
 * returned client id and closes the dialog. It then shows a completion alert whose OK runs
 * OnSuccess, and records opening progress 3. OnPasswordValueChanged filters the password field as
 * it is edited.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using DG;
using Pelvazo.Title.Ui;
using Pelvazo.Common.Ui;

namespace Pelvazo.Title.Ui
{
    /// <summary>
    /// Title シーン.
    /// </summary>
    public class TryMoveDeviceDialog : UiDialog
    {
        public Action OnSuccess;
        public InputField inputCode;
        public InputField inputPW;
        int characterCount = 4;

        public static TryMoveDeviceDialog Create()
        {
            TryMoveDeviceDialog prefab = Resources.Load<TryMoveDeviceDialog>("TryMoveDeviceDialog");
            TryMoveDeviceDialog dialog = Instantiate<TryMoveDeviceDialog>(prefab);

            return dialog;
        }

        public void OnSend()
        {
            string code = inputCode.text;
            // An empty ID shows an alert and sends nothing. The password is checked only after the
            // ID passes.
            if (code.Length == 0)
            {
                UiAlertDialog.Create(string.Empty, "IDを入れてください。", "もどる").Show();
                return;
            }

            string pw = inputPW.text;
            if (pw.Length == 0)
            {
                UiAlertDialog.Create(string.Empty, "パスワードを入れてください。", "もどる").Show();
                return;
            }

            TryMoveDeviceRequest request = new TryMoveDeviceRequest(code, pw);
            request.OnResult = OnTryMoveDeviceResult;
            request.Send();
        }

        public void OnTryMoveDeviceResult(IDictionary items)
        {
            string clientId = items.GetString("client_id");

            AppManager.Instance.GetUserInfo().SetClientId(clientId);

            Dismiss();

            UiAlertDialog alert = UiAlertDialog.Create(string.Empty, "引継ぎがおわりました。", "OK");
            // OnSuccess is handed to the alert, so it runs when the user confirms, after this
            // dialog is already dismissed.
            alert.OnPositive = OnSuccess;
            alert.Show();

            UserInfo.SetOpeningProgress(3);
        }

        /// <summary>
        /// Keeps only ASCII letters and digits.
        /// </summary>
        public void OnPasswordValueChanged(InputField sender)
        {
            // Loops over a snapshot of the text, and each disallowed character removes all its
            // copies at once. So "a-b-c" becomes "abc" on the first '-', and the second '-'
            // changes nothing.
            foreach (var chr in sender.text.ToCharArray())
            {
                if (('a' <= chr && chr <= 'z') ||
                    ('A' <= chr && chr <= 'Z') ||
                    ('0' <= chr && chr <= '9'))
                    continue;
                sender.text = sender.text.Replace(chr.ToString(), string.Empty);
            }
        }

    }
}
