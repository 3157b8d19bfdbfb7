/*
 * Takes the same parameters and parsing as LoginRequest but posts to /apiLogin/relogin. The stored
 * client id when one exists, device id, versions, platform prefix and OS go out without a login
 * token. login_token, client_id and need_init are written into AppManager's UserInfo, which is
 * returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 再ログインリクエスト
/// </summary>
public class ReloginRequest : DefaultRequest<UserInfo>
{
    public ReloginRequest()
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
        get { return "/apiLogin/relogin"; }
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
        // Replaces the stored client id, so the next login, relogin or inquiry sends this value.
        userInfo.SetClientId(dic.GetString("client_id"));
        userInfo.needInit = dic.GetInt("need_init");
        return userInfo;
    }
}
