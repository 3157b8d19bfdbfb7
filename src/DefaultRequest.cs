/*
 * Base for every JSON API call. It POSTs its parameters as a JSON body, then reads a response
 * envelope of res_code, res_message, res_data and res_time and routes by the code. Send adds the
 * login token and the user-status flag, and Initialize writes the body. On 200, parse updates
 * shared user and maintenance state and hands res_data.data to parseContents and OnResult;
 * otherwise it dispatches to onNotAvailable, onError or onFailed. Subclasses customize behaviour
 * by overriding path, requiredToken, requestUserStatus, parseContents and the error hooks. Several
 * failure paths resend the same instance, so its parameters persist across attempts.
 */
using BestHTTP;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class DefaultRequest<T> : BaseRequest
{
    /// <summary>
    /// Request parameters, created lazily by AddParam and serialized in Initialize; they stay on
    /// the instance between sends.
    /// </summary>
    private Dictionary<string, object> _params;

    public System.Action OnFailedResult;
    public Action<T> OnResult;

    public DefaultRequest() : base()
    {
        method = HTTPMethods.Post;
    }

    public enum ContentType
    {
        Query,
        Json,
        MsgPack,
    }

    /// <summary>
    /// Only Json is selected here, so the Query branch in Initialize runs only if this value is
    /// changed.
    /// </summary>
    public static readonly ContentType defaultContentType = ContentType.Json;

    public override bool ssl { get { return true; } }
    public override string host { get { return "api.game-server.example"; } }
    public override string path { get { return base.path; } }
    public virtual bool requiredToken { get { return true; } }
    public virtual bool requestUserStatus { get { return false; } }

    /// <summary>
    /// サーバーにリクエスト発行.
    /// </summary>
    public override void Send()
    {
        // The token is re-read on every send, so a resend after relogin picks up the new one.
        // AddParam overwrites the key instead of adding a duplicate.
        string token = AppManager.Instance.GetUserInfo().GetLoginToken();
        if (!string.IsNullOrEmpty(token) && requiredToken)
        {
            AddParam("login_token", token);
        }
        if (requestUserStatus)
        {
            AddParam("user_status", true);
        }

        base.Send();
    }

    /// <summary>
    /// パラメータ設定.
    /// </summary>
    protected override void Initialize(HTTPRequest request)
    {
        // With no parameters the body stays empty and only an octet-stream content type is set.
        if (_params != null && _params.Count > 0)
        {
            switch (defaultContentType)
            {
                case ContentType.Json:
                    request.AddHeader("Content-Type", "application/json");
                    request.RawData = Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(_params));
                    break;

                case ContentType.Query:
                    request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
                    request.RawData = Encoding.UTF8.GetBytes(_params.ToQueryString());
                    break;
            }
        }
        else
        {
            request.AddHeader("Content-Type", "application/octet-stream");
        }
    }

    /// <summary>
    /// Replaces the whole dictionary and discards anything added earlier, such as constructor
    /// parameters, so call it before AddParam.
    /// </summary>
    public void SetParams(Dictionary<string, object> _params)
    {
        this._params = _params;
    }

    public void AddParam(string key, object value)
    {
        if (_params == null) _params = new Dictionary<string, object>();
        _params[key] = value;
    }

    /// <summary>
    /// 結果を読み取る
    /// </summary>
    /// <param name="req">Req.</param>
    /// <param name="resp">Resp.</param>
    protected override void parse(HTTPRequest req, HTTPResponse resp)
    {
        // A null body, or one that does not begin with a brace (even because of leading
        // whitespace), is treated as a connection failure.
        if (resp.DataAsText != null && resp.DataAsText.StartsWith("{"))
        {
            IDictionary dic = MiniJSON.Json.Deserialize(resp.DataAsText) as IDictionary;
            if (dic != null)
            {
                int code = dic.GetInt("res_code");
                string message = dic.GetString("res_message");
                IDictionary content = dic.GetDictionary("res_data");
                string sTime = dic.GetString("res_time");
                // Server time is updated from every parsed envelope, before the result code is
                // checked.
                Six.csTimeChecker.getInstance.setServerTime(sTime);

                // On 200, user_status and maintenance are applied before parseContents, so
                // OnResult handlers already see the updated user info.
                if (code == 200)
                {
                    IDictionary status = content.GetDictionary("user_status");
                    ParseUserInfo(status);

                    IDictionary maintenance = content.GetDictionary("maintenance");
                    RegistMaintenance(maintenance);

                    IDictionary data = content.GetDictionary("data");
                    T result = parseContents(data);
                    if (OnResult != null) OnResult(result);
                }
                else if (!onNotAvailable(code, message, content))
                {
                    onError(code, message);
                }
            }
            else
            {
                onFailed(req, resp);
            }
        }
        else
        {
            onFailed(req, resp);
        }
    }

    /// <summary>
    /// Returns true when it has shown a dialog for the code. Code 301 opens a store link taken from
    /// res_data.data.url, 302 offers a restart, and 502 and 503 show the maintenance message with a
    /// restart button.
    /// </summary>
    protected virtual bool onNotAvailable(int code, string message, object res_data)
    {
        IDictionary dic=res_data as IDictionary;
        if (code == 301)
        {
			IDictionary data = dic.GetDictionary("data");
			string url = data.GetString("url");
            OpenVersionUpdateDialog(url, message, "ストアへ行く");
            return true;
        }
        if (code == 302)
        {
            OpenRestartDialog("更新ファイルがあります");
            return true;
        }
        if (code == 502)
        {
            OpenMaintenanceDialog(message, "タイトルへもどる");
            return true;
        }
        if (code == 503)
        {
            OpenMaintenanceDialog(message, "タイトルへ戻る");
            return true;
        }
        return false;
    }

    protected virtual void onError(int code, string message)
    {
        // Routing by range: 401 logs in again and resends. Codes 405 to 499 show the code and
        // message. Everything else, for example 400, 404 or 500, restarts the app.
        if (code == 401)
        {
            // 認証失敗
            AppManager.Relogin(OnRelogin);
        }
        else if (405 <= code && code < 500)
        {
            // クライアントエラー
            Pelvazo.Common.Ui.UiAlertDialog dlg = Pelvazo.Common.Ui.UiAlertDialog.Create(string.Empty, "エラー:" + code + "\n" + message, "とじる");
            dlg.Show();
        }
        else
        {
            // サーバーエラー
            AppManager.Restart();
        }
    }

    protected virtual void OnRelogin(UserInfo userInfo)
    {
        // A positive needInit restarts the app; otherwise this same request is resent and re-reads
        // the refreshed token.
        if (userInfo.needInit > 0)
        {
            // 再起動
            AppManager.Restart();
        }
        else
        {
            Send();
        }
    }

    protected void OpenRestartDialog(string message)
    {
        Pelvazo.Common.Ui.UiAlertDialog dlg = Pelvazo.Common.Ui.UiAlertDialog.Create(string.Empty, message, "タイトルに戻る");
        // Uses += so it adds to any existing handlers, while the two dialogs below assign and
        // replace them.
        dlg.OnPositive += delegate ()
        {
            AppManager.Restart();
        };
        dlg.Show();
    }

    protected void OpenVersionUpdateDialog(string openURL, string message, string positive)
    {
        Pelvazo.Common.Ui.UiNotAvailableDialog dlg = Pelvazo.Common.Ui.UiNotAvailableDialog.Create(message, positive);
        dlg.OnPositive = delegate() {
            UnityEngine.Application.OpenURL(openURL);
        };
        dlg.Show();
    }

    protected void OpenMaintenanceDialog(string message, string positive)
    {
        Pelvazo.Common.Ui.UiNotAvailableDialog dlg = Pelvazo.Common.Ui.UiNotAvailableDialog.Create(message, positive);
        dlg.OnPositive = delegate ()
        {
            AppManager.Restart();
        };
        dlg.Show();
    }

    protected override void onFailed(HTTPRequest req, HTTPResponse resp)
    {
        Pelvazo.Common.Ui.UIConnectFailDialog dlg = Pelvazo.Common.Ui.UIConnectFailDialog.Create(
                string.Empty
                , "でんぱがとぎれました"
                , "もういちど"
                , string.Empty
                );
        // Retrying resends this same instance with its stored parameters; declining restarts the
        // app.
        dlg.OnPositive += delegate ()
        {
            Send();
        };
        dlg.OnNegative += delegate ()
        {
            AppManager.Restart();
        };

        dlg.Show();
    }

    /// <summary>
    /// Overridden with an empty body, so result codes are handled only through parse.
    /// </summary>
    protected override void processServerError(HTTPRequest req, HTTPResponse resp)
    { }

    /// <summary>
    /// 結果を読み取る
    /// </summary>
    /// <param name="content"></param>
    protected virtual T parseContents(object content)
    {
        // The default is a direct cast; subclasses whose T is not the deserialized object override
        // this.
        return (T)content;
    }

    /// <summary>
    /// Writes into the shared UserInfo from AppManager rather than a new object; a null dictionary
    /// leaves it unchanged.
    /// </summary>
    static UserInfo ParseUserInfo(IDictionary dic)
    {
        UserInfo userInfo = AppManager.Instance.GetUserInfo();
        if (dic != null)
        {
            userInfo.id = dic.GetInt("user_id");
            userInfo.name = dic.GetString("user_name");
            userInfo.degree = dic.GetString("degree");
            userInfo.prevDegree = dic.GetString("prev_degree");
            userInfo.freeCoins = dic.GetInt("free_coins");
            userInfo.payCoins = dic.GetInt("pay_coins");
            userInfo.hp = dic.GetInt("hp");
            userInfo.maxHp = dic.GetInt("max_hp");
            userInfo.currentDatetime = dic.GetDateTime("current_datetime");
            userInfo.recoverySpan = dic.GetInt("recovery_span");
            userInfo.unlimitedHp = dic.GetInt("unlimited_hp");
            userInfo.stars = dic.GetInt("stars");
            userInfo.requireStars = dic.GetInt("require_stars");
        }
        return userInfo;
    }

    static void RegistMaintenance(IDictionary dic)
    {
        // A notice is registered only when both start_at and message are present; title may be
        // missing. The literal @n in the message becomes a newline.
        if (dic != null && dic.Contains("start_at") && dic.Contains("message"))
        {
            MaintenanceInfo info = new MaintenanceInfo();
            info.startAt = dic.GetString("start_at");
            info.title = dic.GetString("title");
            info.message = dic.GetString("message").Replace("@n", "\n");
            info.isShowed = false;
            AppManager.Instance.RegistMaintenanceInfo(info);
        }
    }
}
