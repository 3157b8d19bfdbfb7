/*
 * Asks the user to confirm a resource download, showing its size in megabytes and a rough time
 * estimate. The start button calls OnSuccess before closing the dialog.
 */
using System;
using UnityEngine;
using Pelvazo.Common.Asset;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Pelvazo.Common.Ui;
using SolnoTec.AssetBundles.Client;
using Pelvazo.Common.Audio;
using DG;
using Pelvazo.Title.Ui;


namespace Pelvazo.Title.Ui {
    /// <summary>
    /// Title シーン.
    /// </summary>
    public class UpdateResourcesDialog : UiDialog {

        public Action OnSuccess;

        [SerializeField]
        private Text textMessage;

        [SerializeField]
        private Text textRemainingTime;

        public static UpdateResourcesDialog Create(long bytes) {
            UpdateResourcesDialog prefab =
                Resources.Load<UpdateResourcesDialog>("UpdateResourcesDialog");
            UpdateResourcesDialog dialog =
                Instantiate<UpdateResourcesDialog>(prefab);

            //1MB未満の場合でも1MBと表示する
            long totalMB = (long)Mathf.Max (1f, (float)(bytes / 1024 / 1024));
            // The byte count is divided with integer steps first, so 5,500,000 bytes shows as 5
            // MB, and anything under 1 MB shows as 1 MB.
            dialog.textMessage.text = "<color=#ee2a74>約" + totalMB.ToString() + "MB</color>をダウンロード\nしてからスタートします。\nダウンロードには少し時間が\nかかります。";

            // The estimate is one minute per 60 MB, rounded up: 5 MB gives 1 minute and 121 MB
            // gives 3.
            dialog.textRemainingTime.text = "約" + Mathf.CeilToInt((float)totalMB/60f).ToString() + "分";

            return dialog;
        }

        public void OnStartDownload(){

            if (OnSuccess != null) {
                OnSuccess ();
            }

            Dismiss ();
        }
    }
}
