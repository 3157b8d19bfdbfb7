using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チャプター 移動リクエスト
/// </summary>
public class MoveChapterRequest : LoadingRequest<IDictionary>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MoveChapterRequest"/> class.
    /// </summary>
    public MoveChapterRequest(int chapterId ) { 
      // Tells the server the current chapter changed; the raw response dictionary is returned
      // unchanged.
      this.AddParam("chapter_id", chapterId);
    }


	/// <summary>
    /// url で渡されたとき
    /// </summary>
    public override string path {
        get { return "/apiMap/moveChapter"; }
    }

    /// <summary>
    /// レスポンスをパース
    /// </summary>
    protected override IDictionary parseContents(System.Object content) {
		return content as IDictionary;
    }
}
