using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// チュートリアル開始リクエスト
/// </summary>
public class TutorialStartRequest : LoadingRequest<IDictionary>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="TutorialStartRequest"/> class.
    /// </summary>
    public TutorialStartRequest(int tutorialId ) { 
      // Starts the given tutorial on the server and returns the raw response dictionary.
      this.AddParam("tutorial_id", tutorialId);
    }


	/// <summary>
    /// url で渡されたとき
    /// </summary>
    public override string path {
        get { return "/apiTutorial/start"; }
    }

    /// <summary>
    /// レスポンスをパース
    /// </summary>
    protected override IDictionary parseContents(System.Object content) {
		return content as IDictionary;
    }
}
