using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートリアル結果リクエスト
/// </summary>
public class TutorialResultRequest : LoadingRequest<IDictionary>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TutorialResultRequest"/> class.
    /// </summary>
    public TutorialResultRequest(int tutorialId ) { 
      // Always reports a clear; this request has no way to send a failure.
      this.AddParam("tutorial_id", tutorialId);
      this.AddParam("clear", "Y");
    }


	/// <summary>
    /// url で渡されたとき
    /// </summary>
    public override string path {
        get { return "/apiTutorial/sendResult"; }
    }

    /// <summary>
    /// レスポンスをパース
    /// </summary>
    protected override IDictionary parseContents(System.Object content) {
		return content as IDictionary;
    }
}
