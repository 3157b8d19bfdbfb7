/// <summary>
/// Posts the given token as token_id to /apiPush/addUser; any parsed response is reported as true.
/// </summary>
public class AddUserRequest : DefaultRequest<bool>
{
    public AddUserRequest(string token)
    {
        AddParam("token_id", token);
    }

    public override string path
    {
        get { return "/apiPush/addUser"; }
    }

    protected override bool parseContents(System.Object content)
    {
        return true;
    }
}
