/*
 * Registers a user through /apiUser/register with _enc_type set to 0. It returns the response map,
 * or null when the content is not a Dictionary<string, object>.
 */
using System.Collections.Generic;

public class RegisterRequest : DefaultRequest<Dictionary<string, object>>
{
    public RegisterRequest()
    {
        AddParam("_enc_type", 0);
    }

    public override string path
    {
        get { return "/apiUser/register"; }
    }

    protected override Dictionary<string, object> parseContents(System.Object content)
    {
        Dictionary<string, object> dic = content as Dictionary<string, object>;
        return dic;
    }
}
