/*
 * Asks /apiUser/regenerateUserAuthCode to issue a new auth code. It returns the response map
 * unchanged, or null when the content is not a Dictionary<string, object>.
 */
using System.Collections.Generic;

public class RegenerateUserAuthCodeRequest : DefaultRequest<Dictionary<string, object>>
{
    public RegenerateUserAuthCodeRequest() 
    {
    }

    public override string path
    {
        get { return "/apiUser/regenerateUserAuthCode"; }
    }

    protected override Dictionary<string, object> parseContents(System.Object content)
    {
        Dictionary<string, object> dic = content as Dictionary<string, object>;
        return dic;
    }
}
