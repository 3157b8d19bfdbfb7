/// <summary>
/// The platform the game runs as (an Android build: its store is market "A"): the name is the asset
/// bundle folder, the prefix the "device" param of the API.
/// </summary>
public static class PlatformUtils
{
	public static string GetPlatformName()
	{
		return "Android";
	}

	public static string GetPlatformPrefix()
	{
		return "android";
	}
}
