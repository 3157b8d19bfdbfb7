/*
 * Sends a device-transfer code and password without a login token and returns the response data
 * dictionary.
 */
using System.Collections;
using Pelvazo.Common.Ui;

public class TryMoveDeviceRequest : LoadingRequest<IDictionary>
{
    public TryMoveDeviceRequest(string authCode, string authPass) : base()
    {
        AddParam("auth_code", authCode);
        AddParam("auth_pass", authPass);
    }

    public override string path { get { return "/apiAnonymous/tryMoveDevice"; } }

    /// <summary>
    /// Returns false, so no login_token is added even when one is stored.
    /// </summary>
    public override bool requiredToken { get { return false; } }

    /// <summary>
    /// 結果を読み取る
    /// </summary>
    /// <param name="content"></param>
    protected override IDictionary parseContents(object content)
    {
        return content as IDictionary;
    }

    protected override void onError(int code, string message)
    {
        // Code 407 shows the server's message and leaves the user to try again; nothing is resent
        // automatically.
        if (code == 407)
        {
            // 引継ぎ失敗
            UiAlertDialog dlg = UiAlertDialog.Create(string.Empty, message, "やりなおす");
            dlg.Show();
        }
        else
        {
            base.onError(code, message);
        }
    }
}
