/*
 * Posts a body plus client and device details to a URL the caller supplies, and hands back the raw
 * response text without the envelope handling of DefaultRequest.
 */
using BestHTTP;
using System;
using System.Collections.Generic;

public class WebViewPostRequest : DefaultRequest<object>
{
    /// <summary>
    /// Declares its own OnResult of a different type, which hides the inherited Action&lt;T&gt;
    /// one; parse calls only this one.
    /// </summary>
    public Action<string, string> OnResult;    // json, url

    string _url;

    public WebViewPostRequest(string url, string body)
    {
        _url = url;
        AddParam("body", body);

        AppManager manager = SingletonMonoBehaviour<AppManager>.Instance;
        string client_id = manager.GetUserInfo().GetClientId();
        UnityEngine.Debug.Log("LoginRequest " + client_id);
        // client_id is sent only when one is stored.
        if (!string.IsNullOrEmpty(client_id))
        {
            AddParam("client_id", client_id);
        }
        AddParam("device_id", GetUniqueID.getDeviceID());
        AddParam("app_ver", manager.GetAppVersion());
        AddParam("device", PlatformUtils.GetPlatformPrefix());
        Dictionary<string, string> sysInfoDic = csAssistFunc.GetSysInfo();
        AddParam("os", csAssistFunc.getSafeObject(sysInfoDic, "operatingSystem"));
    }

    public override string url { get { return _url; } }

    public override bool requiredToken { get { return false; } }

    /// <summary>
    /// 結果を読み取る
    /// </summary>
    /// <param name="req">Req.</param>
    /// <param name="resp">Resp.</param>
    protected override void parse(HTTPRequest req, HTTPResponse resp)
    {
        // Neither res_code nor the body format is checked: any response text, even null, goes to
        // the callback together with the url.
        string json = resp.DataAsText;
        if (OnResult != null)
        {
            OnResult(json, url);
        }
    }
}
