using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チャプター クリアリクエスト
/// </summary>
public class ClearChapterRequest : LoadingRequest<IDictionary>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ClearChapterRequest"/> class.
    /// </summary>
    public ClearChapterRequest(int chapterId ) { 
      // Marks the given chapter cleared on the server; the raw response dictionary is returned
      // unchanged.
      this.AddParam("chapter_id", chapterId);
    }


	/// <summary>
    /// url で渡されたとき
    /// </summary>
    public override string path {
        get { return "/apiMap/clearChapter"; }
    }

    /// <summary>
    /// レスポンスをパース
    /// </summary>
    protected override IDictionary parseContents(System.Object content) {
		return content as IDictionary;
    }
}
