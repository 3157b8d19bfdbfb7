using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チャプター リスト取得リクエスト
/// </summary>
public class GetChapterListRequest : DefaultRequest<List<ChapterInfo>>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GetChapterListRequest"/> class.
    /// </summary>
    public GetChapterListRequest (){}


	/// <summary>
    /// url で渡されたとき
    /// </summary>
    public override string path {
        get { return "/apiMap/getChapterList"; }
    }

    /// <summary>
    /// レスポンスをパース
    /// </summary>
    protected override List<ChapterInfo> parseContents(System.Object content) {
		IDictionary dic = content as IDictionary;

        Debug.Log(dic.ToJsonString());

        // チャプター リスト情報
        List<ChapterInfo> chapterInfoList = new List<ChapterInfo>();
        // リストを作る
        foreach (var v in dic.GetDictionaryList("chaper_list"))
        {
            var chapterInfo = new ChapterInfo();
            chapterInfo.id = v.GetInt("chapter_id");    // チャプターID
            chapterInfo.order = v.GetInt("chapter_order");  // チャプター表示順
            chapterInfo.title = v.GetString("chapter_title"); // チャプター タイトル
            // Flags are treated as true for any non-zero value, unlike the stage list, which
            // requires exactly 1.
            chapterInfo.cleared = (0 != v.GetInt("clear_flag")); // クリア済み
            chapterInfo.open = (0 != v.GetInt("open_flag")); // 公開
            chapterInfo.locked = (0 != v.GetInt("locked_flag")); // ロック済み
			chapterInfo.chapterEndText = v.GetString("chapter_end_text"); // チャプター終了メッセージ
            chapterInfoList.Add(chapterInfo);
        }

		// The parsed list replaces the stored chapter list each time this request succeeds.
		AppManager.Instance.SetChapterInfoList(chapterInfoList);
        
        return chapterInfoList;
    }
}
