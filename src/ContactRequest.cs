/*
 * Builds an inquiry for /apiInquiry/send with the user's mail address and message. It also carries
 * the stored client id when there is one, the device id, app and resource versions, platform
 * prefix and OS name. ContactPanel sends it. requiredToken is false, as in the login requests, and
 * the response body is returned unparsed.
 */
using System;
using UnityEngine;

/// <summary>
/// お問い合わせURL送信Request.
/// </summary>
public class ContactRequest : DefaultRequest<System.Object> {

	public ContactRequest(string mail, string body)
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

        AddParam("mail_address", mail);
        AddParam("body", body);
	}

	/// <summary>
    /// url で渡されたとき
    /// </summary>
    public override string path
    {
        get { return "/apiInquiry/send"; }
    }

    public override bool requiredToken
    {
        get { return false; }
    }

	/// <summary>
	/// レスポンスをパース
	/// </summary>
	protected override System.Object parseContents(System.Object content) {
		return content;
	}

}
