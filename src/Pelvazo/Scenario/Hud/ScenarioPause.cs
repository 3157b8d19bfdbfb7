/*
 * Pause overlay that slides the navigation panel from -600 up to -154 while fading the background
 * in, and reverses both when play is pressed. Create instantiates the prefab under a parent, and
 * Start shows it at once. The show and hide tweens are kept in fields so that a second Show or
 * Hide is refused while one is tracked. Hide kills any show tween first; when it completes, it
 * runs onHideComplete and destroys the overlay.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

namespace Pelvazo.Scenario.Hud{

    public class ScenarioPause : UnityEngine.MonoBehaviour {

        /// <summary> アニメーション：開始位置 </summary>
        private readonly float fromY = -600.0f;
        /// <summary> アニメーション：終了位置 </summary>
        private readonly float toY   = -154f; 
        
        public Image background;
        // footer.navi.transform
        public RectTransform navi;
        
        private Tween showTweener ;
        private Tween hideTweener ;
        public Action onPlay;
        public Action onHideComplete;

        public static ScenarioPause Create ( UnityEngine.Transform parent ){
            var prefab = UnityEngine.Resources.Load<ScenarioPause>( "Prefabs/Hud/HudPause" );
            var o = UnityEngine.Object.Instantiate<ScenarioPause>(prefab);
            o.transform.SetParent(parent);
            o.transform.localScale = UnityEngine.Vector3.one;
            o.name = "ScenarioPause";
            return o; 
        }

        // Use this for initialization
        private void Start () {
            this.Show();
        }

        public void PlayButton () {
            // onPlay fires only when this call actually starts the hide, so presses during the
            // hide animation do nothing.
            if ( this.Hide() ) {
                if ( this.onPlay != null ) {
                    this.onPlay();
                }
            }
        }

        private bool Show(){
            if ( this.showTweener != null ) {
                return false;
            }
            var duration = 0.4f;

            // Setting the start position first makes the slide begin at fromY wherever the panel
            // was.
            this.navi.SetLocalPositionY( this.fromY );
            this.navi
                .DOLocalMoveY( this.toY , duration , false)
                .SetEase( Ease.OutBack );

            this.background.SetAlpha( 0.0f );
            this.showTweener = this.background.DOAlpha( 0.0f , 1.0f , duration ).OnComplete( () => {
                this.showTweener.Kill();
                this.showTweener = null;
            } );

            return true;

        }

        public bool Hide () {
            if ( this.hideTweener != null ) {
                return false;
            }

            // Killing the show tween stops its fade without running its OnComplete, so the field
            // is cleared here instead.
            this.showTweener.Kill();
            this.showTweener = null;

            var duration = 0.4f;

            this.navi.SetLocalPositionY( this.toY );
            this.navi
                .DOLocalMoveY( this.fromY , duration , false )
                .SetEase( Ease.InBack );

            this.background.SetAlpha( 1.0f );
            this.hideTweener = this.background.DOAlpha( 1.0f , 0.0f , duration ).OnComplete( () => {
                this.hideTweener.Kill();
                this.hideTweener = null;
                if ( this.onHideComplete != null ){
                    this.onHideComplete();
                }
                // The overlay destroys itself after notifying, so holders should drop their
                // reference in onHideComplete.
                Destroy( this.gameObject );
            } );

            return true;
        }

    }
}
