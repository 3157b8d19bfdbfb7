using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートリアル リスト取得リクエスト
/// </summary>
public class GetHowToPlayListRequest : DefaultRequest<List<HowToPlayInfo>>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GetHowToPlayListRequest"/> class.
    /// </summary>
    public GetHowToPlayListRequest (){}


	/// <summary>
    /// url で渡されたとき
    /// </summary>
    public override string path {
        get { return "/apiTutorial/getHowToPlayList"; }
    }

    /// <summary>
    /// レスポンスをパース
    /// </summary>
    protected override List<HowToPlayInfo> parseContents(System.Object content) {
		// Returns one entry per tutorial, each carrying its own TutorialInfo with id, key and
		// timing.
		IDictionary dic = content as IDictionary;

        Debug.Log(dic.ToJsonString());

		List<IDictionary> dicList = dic.GetDictionaryList("tutorial_list");

        // 遊び方 リスト情報
        List<HowToPlayInfo> infoList = new List<HowToPlayInfo>();
        // リストを作る
        foreach (var v in dicList)
        {
            var info = new HowToPlayInfo();
			info.category = v.GetString("category"); // カテゴリー
			info.categoryLabel = v.GetString("category_label"); // カテゴリー　ラベル
		    info.tutorialName = v.GetString("tutorial_name");    // チュートリアル名
		    // Only a flag of exactly 1 counts as cleared.
		    info.isClear = (v.GetInt("clear_flag") == 1); // クリアフラグ
			info.tutorialInfo = parseTutorialInfo(v);
			infoList.Add(info);
        }
		return infoList;
    }


    /// <summary>
    /// Reads the tutorial fields from the same dictionary as the list entry, not from a nested
    /// object.
    /// </summary>
    private TutorialInfo parseTutorialInfo(IDictionary dic)
	{
		var info = new TutorialInfo();
		info.tutorialId = dic.GetInt("tutorial_id"); // チュートリアルID
		info.tutorialKey = dic.GetString("tutorial_key"); // チュートリアル キー
		info.isPost = dic.GetInt("is_post") == 1; // チュートリアル終了タイミング
		return info;
	}
}
