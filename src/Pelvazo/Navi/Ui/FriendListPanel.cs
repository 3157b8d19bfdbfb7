/*
 * Grid panel listing mates over the "mate" bundle. OnLoad keeps the bundle's NaviMateDataAsset in
 * a static field that FriendDetailDialog reads for its images. Unload releases the bundle and
 * nulls that field.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Ui;

namespace Pelvazo.Navi.Ui
{
    public class FriendListPanel : UiNaviPanel<Mate>
    {
        public static NaviMateDataAsset asset;

        public new static string bundleName
        {
            get
            {
                return "mate";
            }
        }

        public static FriendListPanel Create(List<Mate> list)
        {
            return Create("FriendListPanel", list) as FriendListPanel;
        }
        public static void Unload()
        {
            AssetBundleManager.Unload(bundleName);
            asset = null;
        }

        protected override void OnLoad(AssetBundle assetBundle)
        {
            asset = assetBundle.LoadAssetFirst<NaviMateDataAsset>();
        }

        /// <summary>
        /// Each grid cell gets its mate through FriendListItem.SetMate.
        /// </summary>
        protected override void OnSetData(int i, Mate obj, GameObject go)
        {
            var item = go.GetComponent<FriendListItem>();
            item.SetMate(obj);
        }
    }
}
