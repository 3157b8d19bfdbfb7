/*
 * Runs the opening sequence: a first-view effect for story 90, then a timed slideshow of pages,
 * then the story scene. OpeningScene.Start collects the UiPage children, shows the effect and,
 * three seconds after it reports done, shows page 0. Each OnPageChanged fades pages in or out
 * through UiPage.SetCurrent. It also starts an eight-second timer that advances the pager or, on
 * the last page, calls OnFinished. OpeningDebug draws a SKIP button whose handler is set to
 * OnFinished in debuggable builds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pelvazo.Common.Ui;
using Pelvazo.Common.Audio;
using Pelvazo.Map.Ui;
using DG.Tweening;
using Pelvazo.Scenario.Ui;
using UniRx;

using Pelvazo.Opening.Ui;

public class OpeningDebug : SingletonMonoBehaviour<OpeningDebug>
{
    int w, h;
    public System.Action OnClick;

    void Start () {
        w = Screen.width;
    }

    void OnGUI () {
        float width = w / 4f;
        float height = width / 2f;

        // Uses the same placement as the first MapDebug button, so the two overlap if both are
        // present.
        if (GUI.Button( new Rect(  0, height*3/2f, width, height), "SKIP")) {
            onClick ();
        }
    }

    private void onClick(){
        
        if(OnClick != null){
            OnClick();
        }
    }
}

namespace Pelvazo.Opening.Ui {

    /// <summary>
    /// オープニングビュー
    /// </summary>
    [Scene(name = "OpeningScene")]
    public class OpeningScene : UiScene<OpeningScene>
    {
        [SerializeField]
        private PagingScrollViewController pager;

        [SerializeField]
        private AudioClip bgmIntro;

        [SerializeField]
        private AudioClip bgmLoop;
        
        [SerializeField]
        private UiFirstView firstViewEffect;

        private UiPage[] pages;

        /// <summary>
        /// Ignores both arguments and goes straight to scenario 90. OnFinished makes the same call
        /// but also saves opening progress.
        /// </summary>
        public static void LoadScene(IDictionary param = null, LoadingView.Option option = null)
        {
            ScenarioScene.LoadScene (90, 1, true, false);
        }

        protected override void Start()
        {
            base.Start();

            pager.OnPageChanged = ((page) =>
            {
                OnPageChanged(page);
            });

            pages = pager.GetComponentsInChildren<UiPage>();

            firstViewEffect.gameObject.SetActive (true);

            int storyId = 90;

            firstViewEffect.Show (storyId , delegate {
                Observable.Timer(System.TimeSpan.FromSeconds(3)).Subscribe(_ =>
                {
                    OnPageChanged(0);

                }).AddTo(gameObject);

                // The skip handler is wired only once the first-view effect has finished.
                if(AppManager.IsDebuggable()){
                    OpeningDebug.Instance.OnClick = () =>{
                        OnFinished();
                    };
                }
            });
        }

        protected override void StartScene(System.Collections.IDictionary param)
        {
            LoadingView.Instance.Hide();
            AudioManager.Instance.PlayBGM(this.bgmIntro, this.bgmLoop);
        }

        /// <summary>
        /// Holds the pending eight-second page timer. It is killed on each page change, so only the
        /// latest page can advance the pager.
        /// </summary>
        Tween tweener;

        private void OnPageChanged(int page)
        {
            if (this.tweener != null) this.tweener.Kill();

            for (var i = 0; i < this.pages.Length; i++)
            {
                // Pages are matched by sibling index, so page order is the children's order in the
                // hierarchy, not the array order.
                pages[i].SetCurrent(page == pages[i].transform.GetSiblingIndex());
            }

            // A tween from 0 to 1 that sets nothing serves as an eight-second timer, then moves to
            // the page after the one passed in.
            tweener = DOTween.To((value)=>{}, 0f, 1f, 8f).OnComplete(() =>
                {
                    if (this.pager.HasNext())
                    {
                        this.pager.SetCurrentPage(page + 1);
                    }
                    else
                    {
                        this.OnFinished();
                    }
                });
        }

        /// <summary>
        /// オープニングを終了として、ストーリーシーンを表示する
        /// </summary>
        public void OnFinished()
        {
            ScenarioScene.LoadScene (90, 1, true, false);

            // Progress 2 is recorded right after the scenario load is requested.
            UserInfo.SetOpeningProgress(2);
        }

    }

    public class UiPage : MonoBehaviour
    {
        public UnityEngine.UI.Graphic image;
        public UnityEngine.UI.Graphic text;

        private Tween imageTweener;
        private Tween textTweener;

        void Start()
        {
            // Every page starts hidden. SetCurrent fades from whatever alpha a graphic has at the
            // time, so interrupted fades continue from where they stopped.
            this.image.SetAlpha(0);
            this.text.SetAlpha(0);
        }

        public void SetCurrent(bool current)
        {
            // Running fades are killed first, so a quick page change never leaves two tweens on
            // the same graphic.
            if (imageTweener != null)
            {
                imageTweener.Kill();
                imageTweener = null;
            }
            if (textTweener != null)
            {
                textTweener.Kill();
                textTweener = null;
            }

            if (current)
            {
                imageTweener = image.DOAlpha(image.GetAlpha(), 1f, 1f).SetDelay(0.5f); //0.5秒後から1秒かけてフェードイン
                textTweener = text.DOAlpha(text.GetAlpha(), 1f, 1f).SetDelay(2f); //2秒後から1秒掛けてフェードイン
            }
            else
            {
                imageTweener = image.DOAlpha(image.GetAlpha(), 0f, 0.5f); //0.5秒かけてフェードアウト
                textTweener = text.DOAlpha(text.GetAlpha(), 0f, 0.5f); //0.5秒かけてフェードアウト
            }
        }
    }
}
