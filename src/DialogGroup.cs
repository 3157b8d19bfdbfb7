using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class DialogGroup : MonoBehaviour {

    /// <summary> エンディング等のスクロール量を指定 </summary>
    public LayoutElement scroller;

   
    

    // 指定した高さまでスクロールを制御する
    public IEnumerator AnimateScroll (float height , float duration = 0.3f) {
        
        // A negative height is treated as "no scroll"; the coroutine ends at once without touching
        // preferredHeight.
        if ( height < 0 ){
            yield break;
        }

        bool isComplete = false;
        // The tween runs a factor from 0 to 1, so preferredHeight goes from its current value to
        // height; e.g. from 0, height 250 passes 125 at the midpoint.
        var from = this.scroller.preferredHeight;
        DOTween.To( d => { this.scroller.preferredHeight = from + ( height - from ) * d; } , 0f , 1f , duration )
            .SetEase( Ease.OutQuint )
            .OnComplete( () => { isComplete = true; } ); 
        
        // Holds the caller's coroutine until the tween finishes, so callers can chain steps after
        // the scroll.
        while ( !isComplete ){ yield return null; }
    }
    
    // コンテンツの追加高さ分だけスクロールを制御する
    public IEnumerator ContentAddAnimate ( float add, float duration = 0.3f ) {
        
        var contentHeight = transform.Find( "Content" ).GetComponent<RectTransform>().sizeDelta.y;
        
        // Only grows the scroller: if the content plus the addition still fits inside the current
        // preferredHeight, nothing animates.
        if ( (contentHeight + add) < this.scroller.preferredHeight ){
            yield break;
        }
        
        yield return this.AnimateScroll( contentHeight + add , duration );
    }
}
