/*
 * Requests the stage list of one chapter and turns the response into StageInfo objects that stay
 * on the request itself. parseContents reads news_list and builds a StageInfo for each stage_list
 * entry, keeping only types ordered before Tutorial. It sorts them by stageOrder, lets SetLatest
 * flag one stage, hands the list to AppManager and returns the request. Callers then read
 * stageInfoList and newsList from that result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ステージリスト取得リクエスト
/// </summary>
public class GetStageListRequest : DefaultRequest<GetStageListRequest>
{
    /// <summary>
    /// Kept because every parsed StageInfo takes its chapterId from this value, not from the
    /// response entry.
    /// </summary>
    private int chapterId;

    /// <summary>
    /// Initializes a new instance of the <see cref="GetStageListRequest"/> class.
    /// </summary>
    public GetStageListRequest(int chapterId)
    {
        this.chapterId = chapterId;
        this.AddParam("chapter_id", chapterId);
    }

    /// <summary>
    /// url で渡されたとき
    /// </summary>
    public override string path
    {
        get { return "/apiMap/getStageList"; }
    }

    public override bool requestUserStatus
    {
        get { return true; }
    }

    /// <summary>
    /// Null until parseContents runs, then holds only the kept stages in ascending stageOrder.
    /// </summary>
    public List<StageInfo> stageInfoList { get; private set; }

    public List<string> newsList { get; private set; }


    /// <summary>
    /// レスポンスをパース
    /// </summary>
    protected override GetStageListRequest parseContents(System.Object content)
    {
        IDictionary dic = content as IDictionary;

        this.newsList = dic.GetStringList("news_list");

        // ステージリスト情報
        this.stageInfoList = new List<StageInfo>();
        // リストを作る
        List<IDictionary> dicList = dic.GetDictionaryList("stage_list");
        foreach (IDictionary stageDic in dicList)
        {
            var stageInfo = new StageInfo();

            stageInfo.stageOrder = stageDic.GetInt("stage_order");  // ステージ表示順
            stageInfo.chapterId = this.chapterId;    // チャプターID
            stageInfo.id = stageDic.GetInt("stage_id");    // ステージID
            stageInfo.title = stageDic.GetString("stage_name"); // ステージ タイトル
			stageInfo.clearMessage = stageDic.GetString("clear_msg"); // ステージ クリア メッセージ
            // A map_char of 0 or less is raised to 1, so mapChar is always at least 1.
            stageInfo.mapChar = Mathf.Max(1, stageDic.GetInt("map_char")); // マップ 文字数
			// Enum.Parse is case-sensitive and throws ArgumentException when stage_type names no
			// StageType member, which ends the whole parse.
			stageInfo.type = (StageInfo.StageType)Enum.Parse(typeof(StageInfo.StageType), stageDic.GetString("stage_type")); // ステージ 種別


            // Compares underlying enum values: Tutorial and any type whose value is not below it
            // are skipped and never reach stageInfoList, SetLatest or AppManager.
            if (stageInfo.type < StageInfo.StageType.Tutorial)
            {
				stageInfo.stars = stageDic.GetInt("get_stars");    // ゲットスター数			
                stageInfo.requireStars = stageDic.GetInt("require_stars");    // 解放必要星の数
                stageInfo.requireCoins = stageDic.GetInt("require_coins");    // 解放必要コインの数
            	stageInfo.consumCoins = stageDic.GetInt("consum_coin_stage_start");			// 開始時消費コイン数
                stageInfo.consumCoinsAddPuzzleMove = stageDic.GetInt("consum_coin_puzzle_move_add");	// 補填時消費コイン数
                stageInfo.cleared = (stageDic.GetInt("clear_flag") == 1); // ステージクリア済みのフラグ
                stageInfo.open = (stageDic.GetInt("open_flag") == 1); // 公開フラグ
            	stageInfo.locked = (stageDic.GetInt("locked_flag") == 1); // ロック中フラグ
                stageInfo.highScore = stageDic.GetInt("high_score"); // ハイスコア
            	stageInfo.mateList = this.parseMateList(stageDic); // 獲得済みメイト情報
            	stageInfo.tutorialInfoList = this.parseTutorialInfoList(stageDic); // チュートリアル情報
            	stageInfo.isMemento = stageDic.GetInt("memento_flag") == 1; // メメント実装ステージなのか
            	stageInfo.freeMementoCount = stageDic.GetInt("free_memento_count"); // 所持しているメメントアイテムの数
                // Stage 386 is also the id for which parseMateList keeps only mate 1.
                stageInfo.keyNum = stageInfo.id == 386 ? 0 :	1;	// EXステージ？	Ex -> 0, EXじゃなかったら1		
            
                this.stageInfoList.Add(stageInfo);
            }

        }

        // Ascending by stageOrder; SetLatest relies on this when nothing is cleared, since it then
        // flags stageList[0].
        this.stageInfoList.Sort((StageInfo a, StageInfo b) => a.stageOrder - b.stageOrder);
        this.SetLatest(this.stageInfoList);

        AppManager.Instance.SetStageInfoList(this.stageInfoList);

        // Returning the request lets one result carry both stageInfoList and newsList.
        return this;
    }


    /// <summary>
    /// そのチャプターの中で一番最新のステージを設定する
    /// </summary>
    /// <param name="stageList"></param>
    void SetLatest(List<StageInfo> stageList)
    {
        // Flags at most one stage as latest, comparing ids rather than display order. Example: ids
        // 10, 11, 12 have orders 1, 2, 3, and 10 and 11 are cleared. The highest cleared id is 11,
        // the only stage with a higher id is 12, so 12 is latest. If 12 is cleared too, no stage
        // has a higher id and 12 itself is latest. With nothing cleared, the first stage after the
        // sort is flagged, and an empty list flags nothing.
        var clearedList = stageList.FindAll(x => x.cleared == true);
        if (0 < clearedList.Count)
        {
            var max = clearedList.FindMax<StageInfo, int>(x => x.id);
            var result = stageList.FindAll(x => max.id < x.id);
            if (0 < result.Count)
            {
                // Sorts only the FindAll copy, so stageList keeps its order. Among stages with a
                // higher id than the highest cleared one, the one with the lowest stageOrder wins.
                result.Sort((StageInfo a, StageInfo b) => a.stageOrder - b.stageOrder);
                result[0].isLatest = true;
            }
            else
            {
                max.isLatest = true;
            }
        }
        else if (0 < stageList.Count)
        {
            stageList[0].isLatest = true;
        }
    }


	/// <summary>
    /// メイトデータをパースする
    /// </summary>
    private List<Mate> parseMateList(IDictionary dic)
	{

        List<IDictionary> dicList = dic.GetDictionaryList("mate_list");
        // For stage 386 every mate_list entry whose mate_id is not 1 is skipped; other stages keep
        // all entries.
        var isExStage = dic.GetInt("stage_id") == 386 ? true : false;

        List<Mate> mateList = new List<Mate>();
        foreach (IDictionary mateDic in dicList)
        {
            var mate = new Mate();
            if(isExStage)
            {
                //386のステージはチュートリアルであるため
                //プレイするメイトは１のみ
                if( mateDic.GetInt("mate_id") != 1)
                {
                    continue;
                }
            }


		    mate.id = mateDic.GetInt("mate_id");    // メイトID
            mate.name = mateDic.GetString("mate_name"); // メイト名
            mate.descr = mateDic.GetString("descr"); 			// メイト説明
            mate.skillDescr = mateDic.GetString("mate_skill_descr"); // メイトスキルメッセージ
			mate.move = mateDic.GetInt("mate_move");				// メイト初期所持move数
			mate.have = (mateDic.GetInt("get_flag") == 1); // メイト獲得済みのフラグ
			mateList.Add(mate);
        }
		return mateList;
	}


	/// <summary>
    /// チュートリアルデータをパースする
    /// </summary>
    private List<TutorialInfo> parseTutorialInfoList(IDictionary dic)
	{
		// Reads has_tutorial into TutorialInfo objects, with isPost true only when is_post equals
		// 1.
		List<IDictionary> dicList = dic.GetDictionaryList("has_tutorial");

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
