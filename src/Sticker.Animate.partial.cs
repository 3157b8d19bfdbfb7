/*
 * Fade behaviour for stickers. Setting fade data that has an alpha entry hides the image at once;
 * the start-up Fade call then fades it in and, if a punch entry exists, punch-scales it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// シナリオでの表示アニメーションを管理する
/// </summary>
public partial class Sticker : DialogItem {

    public override void Fade ( JSONObject fadeData ) {
        base.Fade( fadeData );
        if ( this.fadeData == null ) return;
        if ( this.fadeData [ "alpha" ] != null ) {
            this.img.SetAlpha( 0.0f );
        }
    }

    protected override void Fade () {
        base.Fade();
        if ( this.fadeData == null ) return;

        if ( this.fadeData [ "alpha" ] != null ) {
            // A zero value falls back to 0.4 s. For example, the default data's alpha of 0.3 gives
            // a 0.3 s fade.
            var duration = (this.fadeData [ "alpha" ].f != 0) ? this.fadeData [ "alpha" ].f : 0.4f;
            this.img.DOAlpha( 0.0f , 1.0f , duration );
        }
        if ( this.fadeData [ "punch" ] != null ) {

            var duration = (this.fadeData [ "punch" ].f != 0) ? this.fadeData [ "punch" ].f : 0.4f;
            // Punches the scale by 0.2 on each axis with vibrato 3 and elasticity 1.
            this.img.transform.DOPunchScale( new Vector3( 0.2f , 0.2f , 0.2f ) , duration , 3 , 1f );
        }
    }
}
