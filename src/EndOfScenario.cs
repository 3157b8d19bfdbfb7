/*
 * Ending panel for a scenario. Init records the end type and labels the next button through
 * GetTitle, which looks up the following stage's type for NextStage and None ends. AnimateScroll
 * reveals the panel by the fixed 250 height. ButtonNext passes the stored end type to OnNext
 * subscribers once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using Pelvazo.Common.Ui;

public class EndOfScenario : DialogGroup {


    // エンドの表示時のスクロール幅（この高さだけスクロールする）
    public static readonly float Height = 250f ;

    public delegate void OnNextHandler( EndTypes endType );

    private EndTypes endType = EndTypes.None ;

    /// <summary> ステージの最後に遷移する scenario の終了時タイプ </summary>
    public enum EndTypes {
        NextStage ,      // 次のステージへ
        NextChapter ,    // 次のチャプターへ
        None ,           // 次へが表示されない
        GameClear ,      // ゲームクリア！（おしまい！）
    }

    public void Init( int stageId , EndTypes endType ) {

        this.endType = endType;

        var txt = transform.FindChild( "ButtonNext/Text" ).GetComponent<Text>();
        txt.text = this.GetTitle( stageId , endType );
    }

    /// <summary> 終了時の表示タイトル。 </summary>
    public string GetTitle( int stageId , EndTypes endType ) {

        // NextChapter and GameClear have fixed labels, while NextStage and None depend on the type
        // of the next stage in order.
        switch ( endType ){
        case EndTypes.NextChapter:  return "次の章へ";
        case EndTypes.GameClear:    return "おしまい";

        case EndTypes.NextStage:
        case EndTypes.None:
            var currStage = AppManager.Instance.GetStageInfo( stageId );
            var nextStage = AppManager.Instance.NextOrderStageInfo( currStage );
            if ( nextStage != null ){
                if ( nextStage.type == StageInfo.StageType.S ) {
                    return "次のおはなしへ";
                }
                if ( nextStage.type == StageInfo.StageType.P ) {
                    return "次のパズルへ";
                }
                if ( nextStage.type == StageInfo.StageType.R ) {
                    return "次へ";
                }
            }
            // With no next stage, or a type other than the three checked, control breaks out to
            // the generic label.
            break;
        }

        return "次へ";
    }

    public event OnNextHandler OnNext;

    
    // エンドを指定したスクロール幅まで表示する
    public IEnumerator AnimateScroll () {
        // Uses the fixed Height with the inherited 0.3 s default duration.
        yield return this.AnimateScroll( EndOfScenario.Height );
    }
    


    public void ButtonNext () {
        if ( OnNext != null ){
            OnNext.Invoke( this.endType );
            // Clearing the event after invoking it means repeated presses reach the subscribers at
            // most once.
            OnNext = null;
        }
    }
}
