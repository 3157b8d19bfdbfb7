using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's state as the server last sent it, owned by AppManager. The client id, opening
/// progress, pay limit and this month's spending are kept in PlayerPrefs, so they outlive a restart.
/// </summary>
public class UserInfo
{
	public const string CLIENT_ID_KEY = "CLIENT_ID";
	public const string OPENING_PROGRESS_KEY = "OPENING_PROGRESS";
	public const string MAX_PAY_KEY = "MAX_PAY";
	const string TOTAL_PAY_KEY = "TOTAL_PAY_";

	public int id;
	public string name;
	public string degree;
	public string prevDegree;
	public int freeCoins;
	public int payCoins;
	public int totalCoins { get { return freeCoins + payCoins; } }
	public int hp;
	public int maxHp;
	/// <summary>Local time at which hp was valid; one heart comes back every recoverySpan seconds.</summary>
	public DateTime currentDatetime;
	public int recoverySpan;
	/// <summary>Unix time when unlimited hearts end, 0 for none.</summary>
	public int unlimitedHp;
	public int stars;
	public int requireStars;
	public string loginToken;
	public int needInit;
	public int chapterId { get; set; }
	public int stageId { get; set; }
	public List<TutorialInfo> triggerTutorialInfoList;

	RankUpInfo rankUpInfo;

	public string GetLoginToken()
	{
		return loginToken;
	}

	public string GetClientId()
	{
		return PlayerPrefs.GetString(CLIENT_ID_KEY, string.Empty);
	}

	public void SetClientId(string clientId)
	{
		PlayerPrefs.SetString(CLIENT_ID_KEY, clientId);
		PlayerPrefs.Save();
	}

	public TutorialInfo GetTriggerTutorialInfo(string tutorialKey)
	{
		return triggerTutorialInfoList == null ? null : triggerTutorialInfoList.Find(x => x.tutorialKey == tutorialKey);
	}

	public void RemoveTriggerTutorialInfo(string tutorialKey)
	{
		if (triggerTutorialInfoList != null) triggerTutorialInfoList.RemoveAll(x => x.tutorialKey == tutorialKey);
	}

	/// <summary>The pending rank-up, from the degree and previous degree of the last user status.</summary>
	public RankUpInfo GetRankUpInfo()
	{
		if (rankUpInfo == null) rankUpInfo = new RankUpInfo();
		rankUpInfo.degree = degree;
		rankUpInfo.prevDegree = prevDegree;
		return rankUpInfo;
	}

	/// <summary>0 nothing seen, 1 movie seen, 2 opening done, 3 on the map.</summary>
	public static int GetOpeningProgress()
	{
		return PlayerPrefs.GetInt(OPENING_PROGRESS_KEY, 0);
	}

	public static void SetOpeningProgress(int progress)
	{
		PlayerPrefs.SetInt(OPENING_PROGRESS_KEY, progress);
		PlayerPrefs.Save();
	}

	/// <summary>Monthly spending limit; 0 or less means it has not been set (no age answer yet).</summary>
	public static int GetMaxPay()
	{
		return PlayerPrefs.GetInt(MAX_PAY_KEY, 0);
	}

	public static void SetMaxPay(int maxPay)
	{
		PlayerPrefs.SetInt(MAX_PAY_KEY, maxPay);
		PlayerPrefs.Save();
	}

	/// <summary>Money spent this month.</summary>
	public static int GetTotalPay()
	{
		return PlayerPrefs.GetInt(TOTAL_PAY_KEY + DateTime.Now.ToString("yyyyMM"), 0);
	}

	/// <summary>Adds a charged price to this month's spending.</summary>
	public static void AddTotalPay(int price)
	{
		PlayerPrefs.SetInt(TOTAL_PAY_KEY + DateTime.Now.ToString("yyyyMM"), GetTotalPay() + price);
		PlayerPrefs.Save();
	}
}
