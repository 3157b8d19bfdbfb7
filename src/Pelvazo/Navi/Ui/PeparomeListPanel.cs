/*
 * Grid panel listing Papemero entries over the "pape" bundle. OnLoad stores the bundle's
 * NaviPapeDataAsset in a static field that list items use for thumbnails. Unload releases the
 * bundle and clears that field, and Start shows how many entries are owned.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Ui;

namespace Pelvazo.Navi.Ui
{
    public class PeparomeListPanel : UiNaviPanel<Papemero>
    {
        public static NaviPapeDataAsset asset;
        public Text count;

        public new static string bundleName
        {
            get
            {
                return "pape";
            }
        }

        public static PeparomeListPanel Create(List<Papemero> list)
        {
            return Create("PeparomeListPanel", list) as PeparomeListPanel;
        }

        protected override void Start()
        {
            base.Start();
            // With 5 of 30 owned the label reads "5/30", and an empty list reads "0/0".
            count.text = data.Where(x => x.have).Count() + "/" + data.Count;
        }

        public static void Unload()
        {
            AssetBundleManager.Unload(bundleName);
            asset = null;
        }

        protected override void OnLoad(AssetBundle assetBundle)
        {
            asset = assetBundle.LoadAssetFirst<NaviPapeDataAsset>();
        }

        /// <summary>
        /// Each cell gets its entry through PeparomeListItem.SetPapemero.
        /// </summary>
        protected override void OnSetData(int i, Papemero obj, GameObject go)
        {
            var item = go.GetComponent<PeparomeListItem>();
            item.SetPapemero(obj);
        }
    }
}
