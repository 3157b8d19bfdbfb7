/*
 * Fetches the user's status and writes it into the UserInfo shared through AppManager, returning
 * that same object rather than a new one. parseContents copies name, degrees, free and paid coins,
 * hp and server time. It also copies recovery span, unlimited hp, stars, required stars and
 * trigger tutorials, then settles the chapter id.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class GetStatusRequest : DefaultRequest<UserInfo>
{
    public GetStatusRequest() { }

    public override string path
    {
        get { return "/apiUser/getStatus"; }
    }

    protected override UserInfo parseContents(System.Object content)
    {
        Dictionary<string, object> dic = content as Dictionary<string, object>;

        var userInfo = AppManager.Instance.GetUserInfo();
        userInfo.id = dic.GetInt("user_id");
        userInfo.name = dic.GetString("user_name");
        userInfo.degree = dic.GetString("degree");
        userInfo.prevDegree = dic.GetString("prev_degree");
        userInfo.freeCoins = dic.GetInt("free_coins");
        userInfo.payCoins = dic.GetInt("pay_coins");
        userInfo.hp = dic.GetInt("hp");
        userInfo.currentDatetime = dic.GetDateTime("current_datetime");
        userInfo.recoverySpan = dic.GetInt( "recovery_span");
        userInfo.unlimitedHp = dic.GetInt( "unlimited_hp");
        userInfo.triggerTutorialInfoList = this.parseTriggerTutorialInfoList(dic);
        userInfo.stars = dic.GetInt( "stars");
        userInfo.requireStars = dic.GetInt( "require_stars");
        // A response chapter of 90 is read as 91, and the value is stored only while the held
        // chapterId is 0. Held 0 with response 90 gives 91, while held 5 with response 12 keeps 5.
        int chapterId = dic.GetInt("chapter_id");
        if (chapterId == 90)
        {
            chapterId = 91;
        }
        if(userInfo.chapterId == 0)
        {
            userInfo.chapterId = chapterId;
        }
        return userInfo;
    }

	/// <summary>
    /// チュートリアルデータをパースする
    /// </summary>
    private List<TutorialInfo> parseTriggerTutorialInfoList(IDictionary dic)
	{
		// Entries come from has_trigger_tutorial; isPost is true only when is_post equals 1.
		List<IDictionary> dicList = dic.GetDictionaryList("has_trigger_tutorial");

		List<TutorialInfo> tutorialInfoList = new List<TutorialInfo>();
        foreach (IDictionary tutorialDic in dicList)
        {
            var tutorialInfo = new TutorialInfo();
		    tutorialInfo.tutorialId = tutorialDic.GetInt("tutorial_id"); // チュートリアルID
		    tutorialInfo.tutorialKey = tutorialDic.GetString("tutorial_key"); // チュートリアル キー
            tutorialInfo.isPost = tutorialDic.GetInt("is_post") == 1; // チュートリアル終了タイミング
			tutorialInfoList.Add(tutorialInfo);
        }
		return tutorialInfoList;
	}
}
