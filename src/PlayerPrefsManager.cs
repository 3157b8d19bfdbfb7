using UnityEngine;

public static class PlayerPrefsManager
{
	/// <summary>
	/// Drops the local progress of the user (the server reset the account). The client id stays: login
	/// has just stored the one the server answered with.
	/// </summary>
	public static void DeleteLocalUserData()
	{
		PlayerPrefs.DeleteKey(UserInfo.OPENING_PROGRESS_KEY);
		PlayerPrefs.DeleteKey(RankUpInfo.SHOWN_DEGREE_KEY);
		PlayerPrefs.DeleteKey("COMINGSOON_CHAPTER_ID");
		PlayerPrefs.Save();
	}

	/// <summary>Drops the saved version of every download target ("assets" and each chapter), so all are fetched again.</summary>
	public static void DeleteResourcesVersion()
	{
		PlayerPrefs.DeleteKey("RES_VERSION_assets");
		var chapters = AppManager.Instance.GetChapterInfoList();
		if (chapters != null)
		{
			foreach (ChapterInfo chapter in chapters) PlayerPrefs.DeleteKey("RES_VERSION_chapter_" + chapter.id);
		}
		PlayerPrefs.Save();
	}
}
