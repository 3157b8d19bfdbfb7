/*
 * Grid panel listing diary memos over the "memo" bundle. OnLoad keeps the bundle's
 * NaviMemoDataAsset in a static field that list items read for thumbnails. Unload releases the
 * bundle and clears that field, and OnSetData hands each memo to its item's SetMemo.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Ui;

namespace Pelvazo.Navi.Ui
{
    public class DiaryListPanel : UiNaviPanel<Memo>
    {
        public static NaviMemoDataAsset asset;
        public Text count;

        /// <summary>
        /// Hides the base member with the bundle name "memo", which Unload passes to
        /// AssetBundleManager.
        /// </summary>
        public new static string bundleName
        {
            get
            {
                return "memo";
            }
        }

        public static DiaryListPanel Create(List<Memo> list)
        {
            return Create("DiaryListPanel", list) as DiaryListPanel;
        }

        protected override void Start()
        {
            base.Start();
            // Shows owned over total; for example, 3 owned out of 40 memos gives "3/40".
            count.text = data.Where(x => x.have).Count() + "/" + data.Count;
        }

        public static void Unload()
        {
            AssetBundleManager.Unload(bundleName);
            asset = null;
        }

        protected override void OnLoad(AssetBundle assetBundle)
        {
            asset = assetBundle.LoadAssetFirst<NaviMemoDataAsset>();
        }

        protected override void OnSetData(int i, Memo obj, GameObject go)
        {
            var item = go.GetComponent<DiaryListItem>();
            item.SetMemo(obj);
        }
    }
}
