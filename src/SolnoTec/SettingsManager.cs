/*
 * Exposes sound-effect and music toggles stored in PlayerPrefs under the keys SFX and BGM as the
 * strings on or off.
 */
using UnityEngine;

namespace SolnoTec
{
	public class SettingsManager : SettingsManagerBase<SettingsManager>
	{
        public virtual bool SoundEffectOn
        {
            get
            {
                // Any stored value other than off reads as on, and so does a missing key, since
                // GetString returns an empty string by default.
                return PlayerPrefs.GetString("SFX") != "off";
            }
            set
            {
                PlayerPrefs.SetString("SFX", value ? "on" : "off");
            }
        }

        public virtual bool BackgroundMusicOn
        {
            get
            {
                return PlayerPrefs.GetString("BGM") != "off";
            }
            set
            {
                PlayerPrefs.SetString("BGM", value ? "on" : "off");
            }
        }
    }
}
