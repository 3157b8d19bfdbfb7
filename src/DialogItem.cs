/*
 * Base behaviour for dialog entries. Start waits one frame, then runs the positioning hook and the
 * parameterless fade hook, which are empty here and left for subclasses to override.
 * Fade(JSONObject) stores the fade settings beforehand, and a null argument falls back to a shared
 * default. Shake jiggles the transform from optional JSON fields, each with its own default.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class DialogItem : MonoBehaviour {
    
    // Use this for initialization
    IEnumerator Start () {
        // The one-frame wait makes FixedPosition and Fade run after the frame in which the item
        // started, so they see state set during that frame.
        yield return null;
        FixedPosition();
        Fade();
	}

    protected JSONObject fadeData { set; get; }

    // センターで表示する為の調整
    protected virtual void FixedPosition ( ) {
        	
    }

    // 振動させる
    public void Shake ( JSONObject shakeData ) {
        if ( shakeData != null ){
            // Each missing key falls back to a default. For example, an empty object gives a 0.3 s
            // shake with strength 35, vibrato 10, randomness 90 and no snapping.
            var shake  = shakeData [ "shake"     ] == null ? 0.3f : shakeData [ "shake"     ].f ;
            var strength = shakeData [ "strength"  ] == null ?  35f : shakeData [ "strength"  ].f ;
            var vibrato= shakeData [ "vibrato"   ] == null ?  10  : shakeData [ "vibrato"   ].i ;
            var random = shakeData [ "randomness"] == null ?  90f : shakeData [ "randomness"].f ;
            var snapping = shakeData [ "snapping"  ] != null ? shakeData [ "snapping"].b : false ;
            transform.DOShakePosition( shake , strength , (int)vibrato , random , snapping );
                       
            var vibe = shakeData [ "vibe" ] != null ? shakeData [ "vibe" ].b : false ;
            // The device vibrates only when the vibe flag is set and the hardware supports
            // vibration.
            if ( vibe && SystemInfo.supportsVibration ){
                Handheld.Vibrate();
            }
            
        }
    }

    // フェードを設定する
    public virtual void Fade ( JSONObject fadeData ) {
        this.fadeData = fadeData;
        if ( this.fadeData == null ){
            // The default is built once and shared by every item, so fadeData is never null after
            // this call.
            if ( DialogItem.defaultFadeData == null ){
                DialogItem.defaultFadeData = new JSONObject ( "{ \"alpha\" : 0.3 }" );
            }
            this.fadeData = DialogItem.defaultFadeData ;
        }
    }

    // it must be called at `Start` method router function.
    protected virtual void Fade ( ) {
    }
    private static JSONObject defaultFadeData ;

}
