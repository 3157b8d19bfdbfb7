/*
 * The song list panel: it names the bundle that UiNaviPanel.Start loads, keeps the loaded
 * NaviMusicDataAsset in a static field that item cells and dialogs use to look up sprites, and
 * fills each cell through SongListItem.SetMusic.
 */
using System.Collections.Generic;
using UnityEngine;

using Pelvazo.Common.Asset;

namespace Pelvazo.Navi.Ui
{
	public class SongListPanel : UiNaviPanel<Music>
	{
		public static SongListPanel Create(List<Music> list)
		{
            return Create("SongListPanel", list) as SongListPanel;
		}

        /// <summary>
        /// UiNaviPanel.Start reads this property by reflection on the runtime type.
        /// </summary>
        public static string bundleName
        {
            get
            {
                return "music";
            }
        }

        public static NaviMusicDataAsset asset;

        protected override void OnLoad(AssetBundle assetBundle)
        {
            SongListPanel.asset = assetBundle.LoadAssetFirst<NaviMusicDataAsset>();
        }

        protected override void OnSetData(int i, Music obj, GameObject go)
        {
            SongListItem item = go.GetComponent<SongListItem>();
            item.SetMusic(obj);
        }

        public static void Unload()
        {
            AssetBundleManager.Unload(bundleName);
            SongListPanel.asset = null;
        }
    }
}
