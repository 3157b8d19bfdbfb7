/*
 * Sets up the home screen: it queues a settings popup prefab and two menu music clips with the
 * shared asset loader, then starts loading. Loader events show or hide the loading indicator and
 * report errors. When loading completes, Load starts or resumes background music. The popup
 * handler and the audio dictionary are only set inside loader callbacks, so Load and OpenSettings
 * expect those callbacks to have run first.
 */
using System.Collections.Generic;
using Pelvazo.Common.Scene;
using Pelvazo.Version;
using UnityEngine;
using SolnoTec;
using SolnoTec.UI;
using SolnoTec.AssetBundles.Client;

namespace Pelvazo.Views
{
    public class HomeView : MonoBehaviour
    {
        Dictionary<string, AudioClip> audioAssets;

        PopupHandler popupSetting;

        private void Start()
        {
            var assetLoader = SingletonComponent<AssetLoader>.Instance;
            // The loader is given the version before any asset is queued.
            assetLoader.Initialize(VersionNumber.Version);
            assetLoader.AddAsset<GameObject>("assets/common/popups", "PopupSettings", true, (popup) =>
            {
                SingletonComponent<GameContainer>.Instance.Add(UILayer.Popup, popup, false);
                // The popup is added to the popup layer and hidden; OpenSettings later calls Open
                // on its PopupHandler.
                popup.SetActive(false);
                popupSetting = popup.GetComponent<PopupHandler>();
            });
            assetLoader.AddAssets<AudioClip>("assets/common/audio", new List<string>
            {
                "Menu_BGM_intro",
                "Menu_BGM_loop"
            }, false, (assets) =>
            {
                audioAssets = assets;
            });
            // All handlers are attached before Load starts the queued loads.
            assetLoader.OnBegin += () =>
            {
                SingletonComponent<GameContainer>.Instance.Loading.Visible = true;
            };
            assetLoader.OnError += (error, name) =>
            {
                SingletonComponent<GameContainer>.Instance.Loading.Visible = false;
                SingletonComponent<GameContainer>.Instance.Error.DisplayError(name + ": " + error);
            };
            assetLoader.OnComplete += () =>
            {
                SingletonComponent<GameContainer>.Instance.Loading.Visible = false;
                Load();
            };

            assetLoader.Load();
        }

        private void Load()
        {
            // Both clips must be present; otherwise an error is logged and no music starts.
            if (audioAssets == null || !audioAssets.ContainsKey("Menu_BGM_intro") || !audioAssets.ContainsKey("Menu_BGM_loop"))
            {
                Debug.LogError("Unable to load Audio Assets");
                return;
            }

            // Music that is already set is resumed, so the intro is not replayed.
            if (SingletonComponent<AudioManager>.Instance.HasBGM())
            {
                SingletonComponent<AudioManager>.Instance.ResumeBGM();
            }
            else
            {
                SingletonComponent<AudioManager>.Instance.PlayBGM(audioAssets["Menu_BGM_intro"], audioAssets["Menu_BGM_loop"]);
            }
        }

        public void OpenSettings()
        {
            // popupSetting stays null until the popup prefab has loaded.
            popupSetting.Open();
        }
    }
}
