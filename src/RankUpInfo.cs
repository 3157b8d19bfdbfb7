using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A rank-up is pending while the previous degree differs from the current one and that degree has
/// not been shown yet; Clear marks it shown (kept in PlayerPrefs).
/// </summary>
public class RankUpInfo
{
	public const string SHOWN_DEGREE_KEY = "RANK_UP_SHOWN_DEGREE";

	public string degree;
	public string prevDegree;
	public int incentiveCoin;
	public List<TutorialInfo> tutorialList;

	public bool HaveRankUp()
	{
		return !string.IsNullOrEmpty(prevDegree) && prevDegree != degree
			&& degree != PlayerPrefs.GetString(SHOWN_DEGREE_KEY, string.Empty);
	}

	/// <summary>
	/// Reads the rank-up part of a game result (GameResultRequest.RUNK_UP): its coin reward and the
	/// tutorials the map shows before the rank-up dialog. A result without one leaves neither.
	/// </summary>
	public void SetResult(IDictionary rankUp)
	{
		incentiveCoin = rankUp.GetInt("incentive_coin");
		List<IDictionary> dicList = rankUp.GetDictionaryList("has_tutorial");
		tutorialList = null;
		if (dicList == null) return;
		tutorialList = new List<TutorialInfo>();
		foreach (IDictionary tutorialDic in dicList)
		{
			var tutorialInfo = new TutorialInfo();
			tutorialInfo.tutorialId = tutorialDic.GetInt("tutorial_id");
			tutorialInfo.tutorialKey = tutorialDic.GetString("tutorial_key");
			tutorialInfo.isPost = tutorialDic.GetInt("is_post") == 1;
			tutorialList.Add(tutorialInfo);
		}
	}

	public void Clear()
	{
		PlayerPrefs.SetString(SHOWN_DEGREE_KEY, degree);
		prevDegree = degree;
		incentiveCoin = 0;
		tutorialList = null;
	}
}
