/*
 * Logs in without a login token, sending the stored client id when one exists, the device id, app
 * and resource versions, platform prefix and OS name. The reply's login_token, client_id and
 * need_init are written into the UserInfo held by AppManager, and that same object is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ログインリクエスト
/// </summary>
public class LoginRequest : DefaultRequest<UserInfo>
{
    public LoginRequest()
    {
        AppManager appManager = AppManager.Instance;

        string clientId = appManager.GetUserInfo().GetClientId();
        // client_id is left out entirely when no non-empty id is stored.
        if (!string.IsNullOrEmpty(clientId))
        {
            AddParam("client_id", clientId);
        }
        AddParam("device_id", GetUniqueID.getDeviceID());
        AddParam("app_ver", appManager.GetAppVersion());
        AddParam("res_version", appManager.GetResVersion());
        AddParam("device", PlatformUtils.GetPlatformPrefix());

        var sysInfo = csAssistFunc.GetSysInfo();
        AddParam("os", csAssistFunc.getSafeObject(sysInfo, "operatingSystem"));
    }


    /// <summary>
    /// 送信エンドポイントを返す
    /// </summary>
    public override string path
    {
        get { return "/apiLogin/login"; }
    }


    public override bool requiredToken
    {
        get { return false; }
    }


    /// <summary>
    /// レスポンスをパース
    /// </summary>
    protected override UserInfo parseContents(System.Object content)
    {
        System.Collections.IDictionary dic = content as IDictionary;
        var userInfo = AppManager.Instance.GetUserInfo();
        userInfo.loginToken = dic.GetString("login_token");
        // The client id stored here is what later LoginRequest, ReloginRequest and ContactRequest
        // constructors read through GetClientId.
        userInfo.SetClientId( dic.GetString("client_id"));
        userInfo.needInit = dic.GetInt("need_init");

        return userInfo;
    }
}
