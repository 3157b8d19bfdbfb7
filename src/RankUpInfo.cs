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

	public void Clear()
	{
		PlayerPrefs.SetString(SHOWN_DEGREE_KEY, degree);
		prevDegree = degree;
		incentiveCoin = 0;
		tutorialList = null;
	}
}
