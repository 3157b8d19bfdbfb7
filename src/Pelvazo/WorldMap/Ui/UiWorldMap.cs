/*
 * Hosts the world map's chapters and background music, which starts with this object and stops
 * when it is destroyed. WorldMapScene hands it the chapter list, which SetChapterInfoList gives to
 * each UiChapter by id. It also passes the current chapter id, which SetCurrentChapter uses to
 * focus the map and place the arrow.
 */
using UnityEngine;
using Pelvazo.Common.Audio;
using UniRx;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Pelvazo.WorldMap.Ui
{
    public class UiWorldMap : MonoBehaviour
    {
        public AudioClip bgmIntro;
        public AudioClip bgmLoop;
        public RectTransform container;
        public PinchScalingManager psm;
        public RectTransform arrow;

        void Start()
        {
            AudioManager.Instance.PlayBGM(this.bgmIntro, this.bgmLoop);
        }

        void OnDestroy ()
        {
            AudioManager.StopBGM ();
        }

        public void SetCurrentChapter(int chapterId)
        {
            // The lookup waits until the next Update frame. When no child is named chapter_<id>,
            // the focus and the arrow stay as they are.
            Observable.NextFrame (FrameCountType.Update).Subscribe (x => {
                string chapterName = "chapter_" + chapterId;
                Transform t = container.FindChild (chapterName);
                if(t != null){
                    psm.SetFocus(t.gameObject, true, 0.75f);
                    arrow.position = t.position;
                    //事前に終了マップ位置にあらかじめ置いてしまう

                }
            });
        }

        public void SetChapterInfoList (List<ChapterInfo> list)
        {
            UiChapter[] chapters = container.GetComponentsInChildren<UiChapter> ();
            foreach (var chapter in chapters)
            {
                // A chapter whose id is missing from the list receives null and keeps its prefab
                // look.
                chapter.SetChapterInfo (
                    list.Find (x => x.id == chapter.chapterId)
                );
            }
        }
    }
}
