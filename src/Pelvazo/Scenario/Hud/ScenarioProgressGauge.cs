/*
 * Progress gauge that fills two images to the same fraction, clamped to 0–1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Scenario.Hud {
    public class ScenarioProgressGauge : MonoBehaviour {

        public Image foreground;
        public Image dust;

        /// <summary> 進捗 </summary>
        private float progress = -1.0f ;


        /// <summary> 進捗を更新する </summary>
        public void SetProgress ( float progress ) {

            // The initial -1 differs from any input, so the first call always sets the fill. The
            // raw input is compared with the clamped stored value: for example, 1.5 stores 1, and
            // a repeated 1.5 reassigns again.
            if ( this.progress != progress ) {
                this.progress = Mathf.Clamp01( progress );
                this.foreground.fillAmount = this.progress;
                this.dust.fillAmount = this.progress;
            }
        }
    } // public class ScenarioProgressGauge : MonoBehaviour 
} // namespace Pelvazo.Scenario.Hud
