/*
 * Shows the world map. StartScene requests the chapter list, and OnChapterList loads the worldmap
 * asset bundle and instantiates its prefab of the same name under the canvas. It passes in the
 * chapter list and the user's current chapter, then hides the loading view. The bundle is unloaded
 * when the scene object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Ui;
using UniRx;


namespace Pelvazo.WorldMap.Ui
{
    /// <summary>
    /// ワールドマップ表示シーン
    /// </summary>
    [Scene(name = "WorldMapScene")]
    public class WorldMapScene : UiScene<WorldMapScene>
    {
        public Canvas canvas;

        private string bundleName = "worldmap";

        protected override void StartScene(IDictionary param)
        {

            GetChapterListRequest request = new GetChapterListRequest();
            request.OnResult = OnChapterList;
            request.Send();

            if(AppManager.IsDebuggable()){
                // In debuggable builds the StageDebug button sends OpenStagesRequest. StageDebug
                // clears its handler after one press, so this gives one use per scene start.
                StageDebug.Instance.OnClick = () => {
                    new OpenStagesRequest().Send();
                };
            }
        }

        private void OnChapterList(List<ChapterInfo> list)
        {
            AssetBundleManager.LoadAssetBundle(bundleName, (ab, error) => {
                // If the bundle fails to load, nothing else happens and the loading view stays up.
                if(ab)
                {
                    GameObject prefab = Instantiate(ab.LoadAsset<GameObject>(bundleName));
                    prefab.transform.SetParent(canvas.transform, false);
                    UiWorldMap worldmap = prefab.GetComponent<UiWorldMap>();
                    worldmap.SetChapterInfoList(list);
                    worldmap.SetCurrentChapter(AppManager.Instance.GetUserInfo().chapterId);
                    LoadingView.Instance.Hide();
                }
            });
        }

        void OnDestroy ()
        {
            AssetBundleManager.Unload (bundleName);
        }

    }
}
