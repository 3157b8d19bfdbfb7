/*
 * Sends an auth code and password to /apiUser/registMoveDevice through LoadingRequest. It returns
 * the response as an IDictionary, or null if the content is not one.
 */
using System.Collections;
using System.Collections.Generic;

public class RegistMoveDeviceRequest : LoadingRequest<IDictionary>
{
    public RegistMoveDeviceRequest(string authCode, string authPass)
    {
        AddParam("auth_code", authCode);
        AddParam("auth_pass", authPass);
    }

    public override string path
    {
        get { return "/apiUser/registMoveDevice"; }
    }

    protected override IDictionary parseContents(System.Object content)
    {
        return content as IDictionary;
    }
}
