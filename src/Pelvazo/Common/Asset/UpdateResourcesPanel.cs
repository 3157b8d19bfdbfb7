/*
 * Checks a named resource target against the server and downloads its asset bundles when the
 * version has changed, showing progress on this panel. Create instantiates the prefab and calls
 * CheckResources, which initializes the shared AssetBundleManager once and runs
 * requestAssetBundle. That coroutine fetches the manifest and then the asset list, and either
 * completes at once or goes through Confirm to StartDownload. Progress reaches per, slider and
 * UpdateProgress. Success ends in OnComplete, which stores the version under a per-target
 * PlayerPrefs key and raises FinishedDownload. Failures go to OnDownloadError, whose retry
 * restarts whichever step had been reached.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using SolnoTec.AssetBundles.Client;
using Pelvazo.Common.Audio;
using DG;
using System.Collections.Generic;
using Pelvazo.Common.Ui;
using Pelvazo.Title.Ui;
using UnityEngine.UI;
using UniRx;


namespace Pelvazo.Common.Asset {

    /// <summary>
    /// Title シーン.
    /// </summary>
    public class UpdateResourcesPanel : UiPanel {

        [SerializeField]
        private CanvasGroup canvas;

        [SerializeField]
        private CanvasGroup loadingCanvas;


        public System.Action DidStartDownload;
        public Action FinishedDownload;
        public Action<int> UpdateProgress;
        public Text per;

        public Slider slider;

        const float readTimeout = 60f;
        float timeoutCount = 0f;
        float prevProgress = 0f;

        int version;
        long bytes;
        string target;
        /// <summary>
        /// False from each CheckResources call until OnComplete runs, and it stays false while an
        /// error alert waits for a retry.
        /// </summary>
        public bool IsDownloadFinished {
          get;
          private set;
        }

        AssetBundleManager manager;

        /// <summary>
        /// Maps bundle names to per-bundle info from the asset list, and its keys are the names
        /// downloaded. It stays null until a newer version is found, which OnDownloadError uses to
        /// choose the retry step.
        /// </summary>
        Dictionary<string, Dictionary<string,string>> bundleInfos;

        public static UpdateResourcesPanel Create(string target ) {
            UpdateResourcesPanel prefab = Resources.Load<UpdateResourcesPanel>("UpdateResourcesPanel");
            UpdateResourcesPanel panel = Instantiate<UpdateResourcesPanel>(prefab);

            // The check is already started when Create returns, and the panel is made visible only
            // afterwards.
            panel.CheckResources(target);
            panel.canvas.alpha = 1;

            return panel;
        }

        public void CheckResources (string target) {
            // The manager is initialized only on the first call, so repeated checks on the same
            // panel reuse it.
            if (manager == null) {
                manager = AssetBundleManager.Instance;
                manager.Initialize(AppManager.GetAssetBundleUrl(""), 1);
            }

            this.target = target;
            IsDownloadFinished = false;

            timeoutCount = Time.time;
            canvas.gameObject.SetActive (true);
            StartCoroutine(requestAssetBundle());
        }

        IEnumerator requestAssetBundle(){
            //アセットを取ってくる前にマニフェストを取っておく
            //毎回同じファイルだが、取れなかった時にチェックするために
            yield return StartCoroutine (AssetBundleManager.loadAssetBundleManifest ());


            GetAssetsRequest request = new GetAssetsRequest (target);
            request.OnResult = delegate(AssetsResults results) {
                if(0 < results.assets.Keys.Count){
                    version = results.version;

                    bytes = results.downloadBytes();

                    // A target with no stored version reads as 0, so any nonzero server version
                    // leads to a download. An equal version goes straight to OnComplete.
                    if(version != PlayerPrefs.GetInt("RES_VERSION_" + target, 0)){

                        manager.FileIndex = 0;
                        bundleInfos = results.assets;

                        Confirm();
                    }else{

                        OnComplete ();
                    }
                }else{

                    OnComplete();
                }
            };

            request.OnFailedResult = OnDownloadError;

            request.Send ();
        }

        void Confirm(){
            // Only the "assets" target asks the user first, showing the download size, while other
            // targets download without a prompt. In both branches the download coroutine is
            // started before DidStartDownload fires.
            if (target.Equals ("assets")) {
                UpdateResourcesDialog dialog = UpdateResourcesDialog.Create (bytes);

                dialog.OnSuccess += delegate {
                    StartCoroutine(StartDownload ());

                    if(DidStartDownload != null){
                        DidStartDownload.Invoke();
                    }
                };
                dialog.Show ();
            } else {
                StartCoroutine(StartDownload ());

                if(DidStartDownload != null){
                    DidStartDownload.Invoke();
                }
            }
        }

        public void ShowProgressPanel(){
            canvas.alpha = 1;
            loadingCanvas.alpha = 1;
        }

        public void OnRestart(){
            // Logs the tap as a declined ("no", "later") event, then restarts the app instead of
            // downloading.
            AdjustManager.Instance.addEventAtButtonTap("UpdateScene", AdjustManager.EventTapName.no, "later");
            AppManager.Restart ();
        }

        IEnumerator CleanAssetBundle(){
            AssetLoader loader = AssetLoader.Instance;
            loader.ForceUnload ();
            loader.UnloadManifest ();
            AssetBundleManager.Unload (true);
            yield return null;
        }

        public IEnumerator StartDownload () {

            AdjustManager.Instance.addEventAtButtonTap("UpdateScene", AdjustManager.EventTapName.yes, "start");

            // Keeps the screen awake during the download. OnComplete and OnDownloadError both put
            // back the system setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;

            timeoutCount = 0;
            prevProgress = 0;
            // Loaded bundles and the loader's manifest are unloaded before any new files are
            // fetched.
            yield return StartCoroutine(CleanAssetBundle());
            float progress = 0;

            //ダウンロードが必要なバンドル名取得

            List<string> bundleNames = new List<string>( bundleInfos.Keys );
            // The callback also runs after an error; an error ends it there, with no progress or
            // completion.
            manager.DownloadAssetBundle (bundleNames, (float _progress, int fileIndex, bool isComplete, string error) => {
            if(error != null){
                    OnDownloadError();
                    return;
            }

            if (!isComplete) {
                // Each bundle gets an equal share of the bar. With 4 bundles, file index 2 at 0.5
                // gives 0.5/4 + 0.25*2 = 0.625, shown as 62%.
                var value = _progress / bundleNames.Count + ((1.0f / bundleNames.Count) * fileIndex);
                // The shown value never goes backwards, even if a callback reports lower progress
                // than an earlier one.
                if(progress < value){
                    progress = value;
                }
                prevProgress = progress;

                int percent = (int)(progress * 100);
                per.text = percent.ToString() + "%";

                if(UpdateProgress != null)
                {
                    UpdateProgress(percent);
                }

                slider.value = progress;


            } else {
                OnComplete ();
            }

            });
        }

        void OnDownloadError()
        {
            AdjustManager.Instance.addEventAtDisplayName("UpdateScene", "download fail");
            // Halts whatever the shared manager is still running before the retry prompt appears.
            manager.StopAllCoroutines();
            UiAlertDialog alert = UiAlertDialog.Create(string.Empty, "ダウンロードに失敗しました\n" + per.text, "もういちど");
            // Retry repeats the version check if no bundle list was obtained yet. Otherwise it
            // restarts the whole download from the cleanup step.
            alert.OnPositive += () => StartCoroutine(bundleInfos == null ? requestAssetBundle() : StartDownload());
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            alert.Show();

        }

        void OnComplete () {
            per.text = "100%";

            if(UpdateProgress != null)
            {
                UpdateProgress(100);
            }

            slider.value = 1;

            Debug.Log("ダウンロード完了 ");

            AppManager.Instance.SetResVersion(version);
            // Storing this version is what makes the next check of the same target skip the
            // download.
            PlayerPrefs.SetInt("RES_VERSION_" + target, version);


            LoadingView.Option option = new LoadingView.Option();
            option.color = Color.white;
            option.autoHide = false;
            option.type = LoadingView.Option.LoadingType.NONE;

            Screen.sleepTimeout = SleepTimeout.SystemSetting;


            IsDownloadFinished = true;
            if(FinishedDownload != null){
                FinishedDownload();
            }
        }

        public override void StartFirstEnterAnimation(bool animate = true)
        {
            // The panel always enters without animation, whatever the caller passes.
            base.StartFirstEnterAnimation(false);
        }

        void OnDestroy(){
            // Halts any download the shared manager is still running when the panel goes away.
            if (manager != null) {
                manager.StopAllCoroutines ();
            }
        }
    }
}
