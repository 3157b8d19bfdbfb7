/*
 * One chapter button on the world map. Awake names the object chapter_<id> so UiWorldMap can find
 * it by name. Start applies the ChapterInfo set beforehand: open chapters get an enabled button,
 * label and label texts, and closed ones show clouds. Clicking an open chapter sends
 * MoveChapterRequest and, on success, loads that chapter's map.
 */
using Pelvazo.Map.Ui;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Pelvazo.Title.Ui;

namespace Pelvazo.WorldMap.Ui {

    public class UiChapter : MonoBehaviour
    {
        public int chapterId;
        public UnityEngine.UI.Image cloud;
        public UnityEngine.UI.Image cloud2;
        public UnityEngine.UI.Image label;

        UnityEngine.UI.Button button;
        ChapterInfo chapterInfo;

        void Awake(){
            Reflesh();
        }

        void Start () {
            button = GetComponent<UnityEngine.UI.Button> ();
            button.onClick.AddListener(OnClick);

            // Visual state is applied only here, once. Info set after Start changes what a click
            // does but not the look. With no matching info nothing changes and clicks do nothing.
            if (chapterInfo != null) {
                button.interactable = chapterInfo.open;

                if(cloud != null){
                    cloud.enabled = !chapterInfo.open;
                }

                if (cloud2 != null) {
                    cloud2.enabled = !chapterInfo.open;
                }

                if(label != null){
                    label.enabled = chapterInfo.open;
                    foreach (Transform child in label.transform) {
                        GameObject childGob = child.gameObject;

                        if(childGob != null){
                            childGob.GetComponent<UnityEngine.UI.Text>().enabled = chapterInfo.open;
                        }
                    }
                }
            }
        }


        private void OnClick(){
            if (chapterInfo != null && chapterInfo.open) {
                MoveChapterRequest request = new MoveChapterRequest (chapterId);
                request.option.color = Color.clear;
                request.OnResult = OnMoveChapter;
                request.Send ();
            }
        }

        private void OnMoveChapter(IDictionary dic){
            MapScene.LoadScene(chapterId, -1, -1, param:null, showLoadingView:true);
        }

        private void Reflesh(){
            gameObject.name = "chapter_" + chapterId;
        }

        public virtual void SetChapterInfo (ChapterInfo info)
        {
            chapterInfo = info;
        }
    }

}
