/*
 * Asks /apiUser/getUserAuthCode for the user's auth code through LoadingRequest. It returns the
 * response map as is, or null when the content is not a Dictionary<string, object>.
 */
using System.Collections.Generic;

/// <summary>
/// 認証コードを取得するリクエスト
/// </summary>
public class GetUserAuthCodeRequest : LoadingRequest<Dictionary<string, object>>
{
    public GetUserAuthCodeRequest() 
    {
    }

    public override string path
    {
        get { return "/apiUser/getUserAuthCode"; }
    }

    protected override Dictionary<string, object> parseContents(object content)
    {
        Dictionary<string, object> dic = content as Dictionary<string, object>;
        return dic;
    }
}
