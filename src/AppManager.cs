using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Pelvazo.Common.Ui;
using Pelvazo.Common.Audio;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class AppManager : SingletonMonoBehaviour<AppManager>
{
    public const string API_HOST = "api.game.example";
    public const string ASSET_HOST = "api.game.example";
    public const bool IS_HTTPS = true;


    public const string GCM_SEND_ID = "YOUR_GCM_SENDER_ID";


    public static string NaitiveAppVer {
        get { return Extras.GetAppVersion (); }        
    }

    [RuntimeInitializeOnLoadMethod]
    public static void StartUp()
    {
        SingletonMonoBehaviour<AppManager>.SetSingletonAutoCreate ("AppManager");
        SingletonMonoBehaviour<AppManager>.Instance.OnStartUp();
    }

    void Start()
    {




        DOTween.Init();
        DOTween.defaultEaseType = Ease.OutQuad;
        
        Application.runInBackground = true;

        
        Messenger.Clear();

		appVersion = Resources.Load<TextAsset> ("build_version").text.Trim();
		AppManager.urlAppVersion = AppManager.NaitiveAppVer.Replace (".", "_");


		GAManager.startApp ();


    }

    void OnStartUp()
    {

        Debug.logger.logEnabled = IsDebuggable();

        Application.targetFrameRate = 30;
        
        //cacheが不都合なことがあると現場判断した場合はこのように設定を変更するすれば使用しなくなる
        BestHTTP.HTTPManager.IsCachingDisabled = true;
        
        BestHTTP.HTTPManager.IsCookiesEnabled = false;//cookieをWWWで使用するため
        BestHTTP.HTTPManager.KeepAliveDefaultValue = false;//WWWをkeepAlive使用しないため
        BestHTTP.HTTPManager.MaxConnectionPerServer = 1;//BestHttpのConnectionThreadの起動を一つに制限

        
        //ここから各端末共通の場所での初期化終了

        AdfuriManager.startApp ();

        AdjustManager.startApp ();

        csLocalPushManager.InitManager();
    }


    public static string GetWebViewUrl(string path)
    {
        var host = API_HOST;
        var protocol = IS_HTTPS ? "https" : "http";

        return protocol + "://" + host + path;
    }

    public static string GetAssetBundleUrl(string name = "")
    {
		var host = API_HOST;
        var protocol = IS_HTTPS ? "https" : "http";

		return protocol + "://" + host + "/" + "assetbundle" + "/" + AppManager.urlAppVersion + "/" + PlatformUtils.GetPlatformName () + "/" + name;
    }


    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            AlertManager.setHpAlert();
        }
        else
        {
            AlertManager.clearAlert();
        }
    }

    void OnApplicationQuit()
    {
        isApplicationQuited = true;
    }
    
    public bool IsApplicationQuited()
    {
        return isApplicationQuited;
    }

    bool isApplicationQuited = false;

    public static void Relogin(Action<UserInfo> callBack)
    {
        ReloginRequest request = new ReloginRequest();
        request.OnResult = callBack;
        request.Send();
    }
    
    public static void Restart()
    {
        SingletonMonoBehaviour<AppManager>.Instance.userInfo = null;
        AudioManager.StopBGM ();
        SingletonMonoBehaviour<LoadingView>.Instance.Reset();

        // Boot
        SceneManager.LoadScene ("SplashScene");
    }

    UserInfo userInfo;

    public UserInfo GetUserInfo()
    {
        if (null == userInfo)
        {
            userInfo = new UserInfo();

        }
        return userInfo;
    }

    //メンテナンス情報のリスト
    List<MaintenanceInfo> maintenanceInfoList;

    public List<MaintenanceInfo> GetMaintenanceInfoList()
    {
        return this.maintenanceInfoList;
    }
    
    public MaintenanceInfo GetUnreadMaintenanceInfo()
    {
        if (null == this.maintenanceInfoList)
        {
            return null;
        }
        
        return this.maintenanceInfoList.Find (x => !x.isShowed);
    }
    
    public void RegistMaintenanceInfo(MaintenanceInfo info)
    {
        if(null == this.maintenanceInfoList){
            this.maintenanceInfoList = new List<MaintenanceInfo>();
        }
        
        if (!this.maintenanceInfoList.Contains(info))
        {
            this.maintenanceInfoList.Add (info);
            this.maintenanceInfoList.Sort ();
        }
    }
    
    //章通知情報リスト
    List<ChapterInfo> chapterInfoList;
    
    public ChapterInfo LatestChapterInfo()
    {
        if (null != chapterInfoList) {
            IEnumerable<ChapterInfo> open = chapterInfoList.Where (a => a.open);

            return open.Where (a => a.order == open.Max (b => b.order)).FirstOrDefault();
        }
        return null;
    }

    public List<ChapterInfo> GetChapterInfoList()
    {
        return this.chapterInfoList;
    }

    public void SetChapterInfoList(List<ChapterInfo> list)
    {
        this.chapterInfoList = list;
    }


    // NextStage
    List<StageInfo> stageInfoList;


    public StageInfo NextOrderStageInfo(StageInfo info){
        if (null != this.stageInfoList) {
            this.stageInfoList.Sort (
                delegate(StageInfo a, StageInfo b) {
                    return a.stageOrder - b.stageOrder;
            });


            int index = this.stageInfoList.FindIndex (x => x.stageOrder == info.stageOrder);

            if (index + 1 < this.stageInfoList.Count) {
                return this.stageInfoList[index + 1];
            }
        }
        return null;
    }

    public StageInfo GetFirstStageInfo(){
        if (null != this.stageInfoList && 0 < this.stageInfoList.Count) {
            this.stageInfoList.Sort (
                delegate(StageInfo a, StageInfo b) {
                    return a.stageOrder - b.stageOrder;
            });

            return this.stageInfoList[0];
        }

        return null;
    }

    public StageInfo GetStageInfo(int stageId) {
        if (null != this.stageInfoList) {

            return this.stageInfoList.Find (x => x.id == stageId);
        }

        return null;
    }

    public List<StageInfo> GetStageInfoList()
    {
        return this.stageInfoList;
    }

    public void SetStageInfoList(List<StageInfo> list){
        this.stageInfoList = list;
    }








    //アプリケーションのバージョン
    string appVersion;
    
    public string GetAppVersion()
    {
        return this.appVersion;
    }
    
    
    //アセットバージョン
    int resVersion;

	static string urlAppVersion;

    public int GetResVersion()
    {
        return this.resVersion;
    }
    
    public void SetResVersion(int ver)
    {
        this.resVersion = ver;
    }
    


    public static bool IsDebuggable(){
#if TEST_ENV || DEVELOPMENT_BUILD
		return true;
        #else
     	return false;
    #endif
        
    }
}
