using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ステージ 解放取得リクエスト
/// </summary>
public class StageUnlockRequest : DefaultRequest<System.Object>
{
    /// <summary>
    /// Selects the endpoint: unlocking with coins when true, otherwise with stars the user already
    /// has.
    /// </summary>
    private bool fromCoin;
    /// <summary>
    /// Initializes a new instance of the <see cref="StageUnlockRequest"/> class.
    /// </summary>
    public StageUnlockRequest(int stageId, bool fromCoin = false)
    { 
        this.fromCoin = fromCoin;
        this.AddParam("stage_id", stageId);
    }


	/// <summary>
    /// url で渡されたとき
    /// </summary>
    public override string path {
        get {
            if (fromCoin)
            {
                return "/apiMap/unlockByCoins";
            }

            return "/apiMap/unlockByHavingStars";
        }
    }

    /// <summary>
    /// レスポンスをパース
    /// </summary>
    protected override System.Object parseContents(System.Object content) {
		IDictionary dic = content as IDictionary;
        Debug.Log(dic.ToJsonString());
		// Always returns null; callers only learn that the unlock succeeded.
		return null;
    }
}
