/*
 * Clears cached resource state, re-checks every asset bundle under "assets" and, once the download
 * finishes, opens the next scene. Coming from options (the "launcehdFromOption" key in the scene
 * parameters) also empties the cache and returns to the map with those parameters. Otherwise the
 * next scene follows the user's init flag and opening progress.
 */
namespace Pelvazo.Update.Ui {
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using SolnoTec.AssetBundles.Client;
using SolnoTec;
using Pelvazo.Common.Ui;
using Pelvazo.Common.Asset;
using Pelvazo.Map.Ui;
using Pelvazo.Movie.Ui;
using Pelvazo.Splash.Ui;
using Pelvazo.LoadScene.Ui;
using Pelvazo.Opening.Ui;
using Pelvazo.Scenario.Ui;

[Scene(name = "UpdateScene")]
public class UpdateScene : UiScene<UpdateScene> {

    [SerializeField]
	private UpdateResourcesPanel updateResources;

	IDictionary sceneParam;

	bool isFromOption = false;

	protected override void StartScene(IDictionary param)
	{
		this.sceneParam = param;

		if( this.sceneParam != null && this.sceneParam.Contains ("launcehdFromOption") )
		{
			isFromOption = true;
		}

		StartCoroutine (requestAssetBundle ());
	}

	private IEnumerator<object> requestAssetBundle()
	{ 
		// アセットバンドルクリーンアップ
		yield return StartCoroutine( CleanAssetBundle() );

		// assets 以下の全てのアセットバンドルをチェック
		updateResources.CheckResources("assets");

		updateResources.FinishedDownload += OnComplete;
	}

	private IEnumerator<object> CleanAssetBundle()
	{
		Debug.Log("CleanAssetBundle");

		// リソースバージョンの情報を消す。これにより再取得が走る。
		PlayerPrefsManager.DeleteResourcesVersion();

		// CRCのファイルを消す
		BundleCrcManager.Instance.deleteFile( );

		AssetLoader assetLoader = SolnoTec.SingletonComponent<AssetLoader>.Instance;
		// Both loader unloads and the full bundle unload run before the cache clear below.
		assetLoader.ForceUnload();
		assetLoader.UnloadManifest();

		AssetBundleManager.Unload(true);
		
		// キャッシュクリア(オプションからの場合のみ)
		if( isFromOption )
		{
			// 1フレーム待たないとゴミが残る
			// ちなみに過去のバージョンのデータも消してくれている様子
			bool cleanResult = false;
			// Repeats CleanCache once per frame until it reports success, so this coroutine waits
			// as long as that takes.
			do
			{
				cleanResult = Caching.CleanCache();
				yield return null;
			}
			while( !cleanResult );
			Debug.Log("CleanAssetBundle : cleanResult = " + cleanResult);
		}
		else
		{
			// Still yields a frame, so both paths return control once before the resource check.
			yield return null;
		}
	}

	private void OnComplete()
	{
		LoadingView.Option option = new LoadingView.Option();
		option.color = Color.white;
		option.autoHide = false;
		option.type = LoadingView.Option.LoadingType.NONE;

		if( this.sceneParam != null && this.sceneParam.Contains ("launcehdFromOption") )
		{
			UserInfo info = AppManager.Instance.GetUserInfo();
			MapScene.LoadScene (info.chapterId,-1,-1,this.sceneParam,true);
		}
		else
		{
			OnStatusResult(AppManager.Instance.GetUserInfo());
		}
	}

	private void OnStatusResult(UserInfo info)
	{
		// Routing: needInit above 0 clears local data and opens MovieScene; otherwise opening
		// progress 0 or less gives MovieScene, 1 gives OpeningScene, 2 gives ScenarioScene, and 3
		// or more gives MapScene at the user's chapter.
		if (info.needInit > 0)
		{
			// ローカルも消しておく
			PlayerPrefsManager.DeleteLocalUserData();
			UiScene<MovieScene>.LoadScene();
		}
		else 
		{
			int opening = UserInfo.GetOpeningProgress ();

			if (opening <= 0) {
				UiScene<MovieScene>.LoadScene();
				
			} else if (opening == 1) {
				OpeningScene.LoadScene (null, null);
			} else if (opening == 2) {
				ScenarioScene.LoadScene (90, 1, true, false, null);
			} else {
				MapScene.LoadScene (info.chapterId,-1,-1,null,true);
			}
		}
	}
}

}
