/*
 * Debug requests that change account state on the server and confirm the change with a dialog when
 * the call returns 200.
 */
using BestHTTP;
using UnityEngine;
using Pelvazo.Common.Ui;

public class AddCoinsRequest : LoadingRequest<object>
{
    public AddCoinsRequest(int coin) : base()
    {
        AddParam("coin", coin);
    }

    public override string path { get { return "/apiDebug/addCoins"; } }

    /// <summary>
    /// Asks for user_status so the new coin totals are copied into the shared user info.
    /// </summary>
    public override bool requestUserStatus { get { return true; } }

    /// <summary>
    /// Shows the confirmation as a side effect and returns null, since callers get no data.
    /// </summary>
    protected override object parseContents(object content)
    {
        UiAlertDialog dlg = UiAlertDialog.Create(string.Empty, "チャリンを追加しました", "とじる");
        dlg.Show();
        return null;
    }
}

public class OpenStagesRequest : LoadingRequest<object>
{
    public OpenStagesRequest() : base()
    { }

    public override string path { get { return "/apiDebug/openStages"; } }

    protected override object parseContents(object content)
    {
        UiAlertDialog dlg = UiAlertDialog.Create(string.Empty, "全ステージ解放しました", "とじる");
        dlg.Show();
        return null;
    }
}
