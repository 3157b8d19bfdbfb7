/*
 * Requests sent during and after a stage. The two coin purchases show the loading view but drop
 * its automatic hide, and treat result code 405 as a coin shortage reported through
 * OnCoinLackError. Their other errors fall back to DefaultRequest. The box and result requests
 * return the raw data dictionary. The result request lets a caller take over both error codes and
 * connection failures through OnFailedResult.
 */
using BestHTTP;
using System;
using System.Collections;
using Pelvazo.Common.Ui;

public class GameAddMoveByCoins : LoadingRequest<object>
{
    public Action OnCoinLackError;

    public GameAddMoveByCoins(int stageId) : base()
    {
        AddParam("stage_id", stageId);
        // Drops every OnFinish handler, including the hide that LoadingRequest's constructor
        // attached just before this body runs.
        OnFinish = null;            // エラー時はLoadingを消しません
    }

    public override string path { get { return "/apiGame/addMoveByCoins"; } }

    public override bool requestUserStatus { get { return true; } }

    protected override object parseContents(object content)
    {
        return null;
    }

    protected override void onError(int code, string message)
    {
        // Code 405 means not enough coins. The loading view is hidden here because no OnFinish
        // handler remains, and then the callback runs if it is set.
        if (code == 405)
        {
            // コイン不足エラー
            SingletonMonoBehaviour<LoadingView>.Instance.Hide();
            if (OnCoinLackError != null)
            {
                OnCoinLackError();
            }
        }
        else
        {
            base.onError(code, message);
        }
    }
}

public class GameBuyUndoByCoins : LoadingRequest<object>
{
    public Action OnCoinLackError;

    public GameBuyUndoByCoins(int stageId) : base()
    {
        AddParam("stage_id", stageId);
        OnFinish = null;            // エラー時はLoadingを消しません
    }

    public override string path { get { return "/apiGame/enableMementoByCoin"; } }

    public override bool requestUserStatus { get { return true; } }

    protected override object parseContents(object content)
    {
        return null;
    }

    /// <summary>
    /// Same coin-shortage handling as GameAddMoveByCoins.
    /// </summary>
    protected override void onError(int code, string message)
    {
        if (code == 405)
        {
            // コイン不足エラー
            SingletonMonoBehaviour<LoadingView>.Instance.Hide();
            if (OnCoinLackError != null)
            {
                OnCoinLackError();
            }
        }
        else
        {
            base.onError(code, message);
        }
    }
}

/// <summary>
/// Derives from DefaultRequest directly, so no loading view is shown.
/// </summary>
public class GameOpenBoxRequest : DefaultRequest<IDictionary>
{
    public GameOpenBoxRequest(GameOpenBox result) : base()
    {
        AddParam("item_type", result.itemType);
        AddParam("item_count", result.itemCount);
    }

    public override string path { get { return "/apiGame/openBox"; } }

    public override bool requestUserStatus { get { return true; } }

    /// <summary>
    /// 結果を読み取る
    /// </summary>
    /// <param name="content"></param>
    protected override IDictionary parseContents(object content)
    {
        return content as IDictionary;
    }
}

public class GameResultRequest : DefaultRequest<IDictionary>
{
    public const string RUNK_UP = "RankUp";

    public GameResultRequest(GameResult result) : base()
    {
        AddParam("stage_id", result.stageId);
        // Booleans are sent as the strings Y and N, so a cleared stage gives clear=Y.
        AddParam("clear", result.stageCleard ? "Y" : "N");
        AddParam("stars", result.starCount);
        AddParam("mission", result.missionCleard ? "Y" : "N");
        AddParam("score", result.score);
    }

    public override string path { get { return "/apiGame/sendResult"; } }

    public override bool requestUserStatus { get { return true; } }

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
        // When OnFailedResult is set it replaces all onError handling, including relogin on 401.
        // Codes claimed by onNotAvailable still show their dialogs first.
        if (OnFailedResult != null)
        {
            OnFailedResult();
        }
        else
        {
            base.onError(code, message);
        }
    }

    protected override void onFailed(HTTPRequest req, HTTPResponse resp)
    {
        // It likewise replaces the retry dialog for connection failures.
        if (OnFailedResult != null)
        {
            OnFailedResult();
        }
        else
        {
            base.onFailed(req, resp);
        }
    }
}
