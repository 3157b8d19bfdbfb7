/*
 * Settings popup with music and sound-effect buttons that switch the shared AudioManager and
 * relabel themselves. It also opens a support popup, which is created on first use and reused
 * afterwards.
 */
using SolnoTec;
using SolnoTec.UI;
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Scene;

namespace Pelvazo.Popups
{
    public class SettingsPopup : PopupDefault
    {
        Text musicButtonText;
        Text sfxButtonText;

        public GameObject musicButton;
        public GameObject sfxButton;
        public GameObject supportPrefab;

        private SupportPopup supportPopup;

        private AudioManager audiomanager
        {
            get
            {
                return SingletonComponent<AudioManager>.Instance;
            }
        }

        public override void Awake()
        {
            base.Awake();

            // Each button needs a child named Text, and both buttons must be assigned before Awake
            // runs.
            musicButtonText = musicButton.transform.Find("Text").GetComponent<Text>();
            sfxButtonText = sfxButton.transform.Find("Text").GetComponent<Text>();
        }

        public void SwitchMusic()
        {
            // Only a volume of exactly 0 counts as off, so any other volume is switched off by
            // this press.
            if (audiomanager.CurrentBGMVolume == 0f)
            {
                audiomanager.ToggleBGM(true);
                musicButtonText.text = "音楽：オン";
            }
            else
            {
                audiomanager.ToggleBGM(false);
                musicButtonText.text = "音楽：オフ";
            }
        }

        public void SwitchSfx()
        {
            if (audiomanager.CurrentSFXVolume == 0f)
            {
                audiomanager.ToggleSFX(true);
                sfxButtonText.text = "効果音：オン";
            }
            else
            {
                audiomanager.ToggleSFX(false);
                sfxButtonText.text = "効果音：オフ";
            }
        }

        private void CreateSupportPopup()
        {
            GameObject supportObj = GameObject.Instantiate(supportPrefab);

            // The support popup goes on the GameContainer popup layer. Its state listener logs the
            // chosen link only when the popup closes with Accept.
            SingletonComponent<GameContainer>.Instance.Add(UILayer.Popup, supportObj, false);
            supportPopup = supportObj.GetComponent<SupportPopup>();
            supportPopup.OnStateChanged += (sender, e) =>
            {
                if (supportPopup.State == PopupState.Closed)
                {
                    if (supportPopup.ReturnState == PopupReturnState.Accept)
                    {
                        Debug.Log("Popup AcceptWithData: " + supportPopup.Data);
                    }
                }

            };

        }

        public void OpenSupport()
        {
            // Created on the first request; later calls reopen the same instance.
            if (supportPopup == null)
            {
                CreateSupportPopup();
            }

            supportPopup.Open();
        }
    }
}
