/*
 * Starts the given stage through /apiGame/start, asking for user status and returning the response
 * content as is. Error 405 hides the loading view and calls OnHeartLackError if one is set, and
 * base.onError is not run for it. Every other error code goes to base.onError.
 */
using System;
using BestHTTP;

public class GameStartRequest : LoadingRequest<object>
{
    public System.Action OnHeartLackError;
    public System.Action OnCoinLackError;

    public GameStartRequest(int stageId)
    {
        this.AddParam("stage_id", stageId);
        OnFinish = null; // OnFinishは使わず直で１階層したでOnResultを呼んで貰う
    }

    public override string path
    {
        get { return "/apiGame/start"; }
    }

    public override bool requestUserStatus
    {
        get { return true; }
    }

    protected override object parseContents(object content)
    {
        return content;
    }

    protected override void onError(int code, string message)
    {
        if (code == /*ERR_CODE_NOT_ENOUGH_USER_HP*/405)
        {
            Pelvazo.Common.Ui.LoadingView.Instance.Hide();
            if (OnHeartLackError != null)
            {
                OnHeartLackError();
            }
        }
        else
        {
            base.onError(code, message);
        }
    }
}
