/*
 * Input glue between the scenario screen and its DialogSeq. Buttons and drag events set DialogSeq
 * flags (userInteracted, userAutoPlay, userPause, forceContinue), and the sequence's chapter and
 * stage events are re-raised to outside listeners. Dragging the dialog list past pauseSensitive
 * opens a ScenarioPause overlay and sets userPause. Scrolling back near the end, or pressing the
 * overlay's play button, scrolls the list to the bottom. PauseHideComplete clears the pause once
 * the overlay has hidden. The skip button also pauses and shows a confirm dialog, whose dismissal
 * resumes through the same path.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

using Pelvazo.Common.Ui;
using Pelvazo.Scenario.Hud;

using System;

public class ScenarioController : MonoBehaviour {

    public delegate void OnNextChapterHandler ( int nextChapterId );
    public delegate void OnStageHandler ();

    public event OnNextChapterHandler OnNextChapter;
    public event OnStageHandler OnNextStage;
    
    public DialogSeq      dialogSeq ;
    public UiButton       backButton ;

    public event EventHandler OnPause;
    public event EventHandler OnShowSkipDialog;
    public event EventHandler OnSkip;
    public event EventHandler OnSkipClose;

    public float pauseSensitive = 5f;
    
    private ScenarioPause scenarioPause ;

    private bool lastUserAutoPlayFlag = false ;
    private bool isDraging = false ;
    
    
    private void Awake () {
        // The auto-play preference is read from PlayerPrefs, where 1 means on.
        dialogSeq.userAutoPlay = PlayerPrefs.GetInt( "AUTO_PLAY" , 0 ) == 1 ;
        dialogSeq.OnNextChapter += ( int nextChapterId ) => {
            if ( OnNextChapter != null ){
                OnNextChapter.Invoke( nextChapterId );
            }
        };
        dialogSeq.OnNextStage += () => {
            if ( OnNextStage != null ){
                OnNextStage.Invoke();
            }
        };
    }

    public void StartScenario (JSONObject scenarioData, bool opening ) {

        this.dialogSeq.Init(scenarioData);

        this.backButton.gameObject.SetActive( !opening );
    }

    public void ButtonNext () {                
        if ( this.dialogSeq.userPause ){
            return;
        }
        // During auto play a tap does not advance; userInteracted is set only in manual mode.
        if ( !dialogSeq.userAutoPlay ) {
            this.dialogSeq.userInteracted = true;
        }        
    }

    public void ButtonAuto ( UiStatusSwitch sw ) {
        if ( !dialogSeq.userPause ) {
            this.ButtonNext();
        }
        // OnSwitch runs before sw.on is read, so userAutoPlay takes the switch's state after that
        // call.
        sw.OnSwitch( true );
        this.dialogSeq.userAutoPlay = sw.on;

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Auto play keeps the screen awake, and turning it off restores the system sleep setting.
        if ( this.dialogSeq.userAutoPlay ) {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else {
            Screen.sleepTimeout = SleepTimeout.SystemSetting ; 
        }

    }

    public void ScrollDialogs( Vector2 position ) {

        var rt = this.dialogSeq.dialogsContainer.GetComponent<RectTransform>();
        var size = rt.sizeDelta;
        // When the content is shorter than the viewport, scrolling neither pauses nor resumes.
        if ( size.y < this.dialogSeq.dialogsScrollRect.viewport.sizeDelta.y ) {
            return;
            }

        if ( this.scenarioPause == null ) {
            // Pauses only during an active drag, once ContentOffset exceeds pauseSensitive (5 by
            // default).
            if ( this.isDraging && this.pauseSensitive < this.dialogSeq.ContentOffset() ) {
                this.PauseScenario();
            }
        }
        else if ( this.dialogSeq.ContentOffset() <= 1.0f ) {
            // With an overlay present, an offset of 1 or less presses its play button instead.
            this.scenarioPause.PlayButton();
        }

    }

    public void PauseScenario () {

        if ( OnPause != null ){
            OnPause.Invoke( this , EventArgs.Empty );
        }

        var footer = GameObject.Find( "Footer" );
        this.scenarioPause = ScenarioPause.Create( footer.transform );
        // SetAsFirstSibling draws the overlay beneath the footer's other children.
        this.scenarioPause.transform.SetAsFirstSibling();
        this.scenarioPause.onPlay += this.PlayScenario;
        this.scenarioPause.onHideComplete += this.PauseHideComplete;

        // userPause makes ButtonNext return early, and in this class only PauseHideComplete clears
        // it, after the overlay finishes hiding.
        this.dialogSeq.userPause = true;
    }

    public void OnBeginDrag () {
        this.isDraging = true;
    }

    public void OnEndDrag () {
        this.isDraging = false;
    }

    public void PlayScenario () {
        
        if ( this.scenarioPause != null ) {

            var duration = 0.3f;

            var current = this.dialogSeq.dialogsScrollRect.verticalNormalizedPosition;
            // The factor runs from 1 to 0, so the position goes from its current value to 0, the
            // bottom. For example, starting at 0.6 the position passes 0.3 when the factor reaches
            // 0.5.
            DOTween.To(d => {
                dialogSeq.dialogsScrollRect.verticalNormalizedPosition = current * d;
            }, 1.0f , 0.0f , duration ).SetEase( Ease.OutCubic );
        }
    }

    public void PauseHideComplete () {
        this.scenarioPause = null;
        this.dialogSeq.userPause = false;

        // Resuming in auto play also flags an interaction for the sequence.
        if ( this.dialogSeq.userAutoPlay ){
            this.dialogSeq.userInteracted = true;
        }
    }

    public void OnContinue (){
        this.dialogSeq.forceContinue = true;
        this.dialogSeq.userInteracted = true;
    }

    public void SkipButton () {

        if ( OnShowSkipDialog != null ){
            OnShowSkipDialog.Invoke( this , EventArgs.Empty ) ;
        }

        // The scenario stays paused while the dialog is up. Dismissal resumes through PlayScenario
        // if an overlay exists, and otherwise through PauseHideComplete directly.
        this.dialogSeq.userPause = true ;

        var dialog = UiConfirmDialog.Create( "スキップ" , "おはなしのさいごに\nいどうします。" , "スキップする" , string.Empty );
        dialog.OnPositive += () => {
            if ( OnSkip != null ) {
                OnSkip.Invoke( this , EventArgs.Empty );
            }
            // Confirming sets forceContinue and userInteracted through OnContinue.
            this.OnContinue();
        };

        dialog.OnClose += () => {
            if ( OnSkipClose != null ){
                OnSkipClose.Invoke( this , EventArgs.Empty );
            }
        };

        dialog.OnDismiss += () => {
            if ( this.scenarioPause != null ) {
                this.PlayScenario();
            }
            else {
                this.PauseHideComplete();
            }
        };
        dialog.Show();
    }

}
