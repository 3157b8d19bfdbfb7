/*
 * Plays a single movie from path and, when it ends or is skipped, moves on to the opening story.
 * StartScene hides the loading view and a second later initializes the player and subscribes to
 * both end events. Both handlers meet in OnVideoFinish, which does its work only once.
 */
using System;
using UnityEngine;
using System.Collections;
using Pelvazo.Common.Ui;
using UniRx;
using DG.Tweening;
using Pelvazo.Opening.Ui;

namespace Pelvazo.Movie.Ui
{
    /// <summary>
    /// オープニング再生専用のシーン
    /// </summary>
    [Scene(name = "MovieScene")]
    public class MovieScene : UiScene<MovieScene>
    {
        public MediaPlayerBehavior mediaPlayer;
        public string path;
        bool isVideoFinished = false;


        #region UiScene

        protected override void StartScene(System.Collections.IDictionary param)
        {
            isVideoFinished = false;
            LoadingView.Instance.Hide();
            Observable.Timer(System.TimeSpan.FromSeconds(1)).Subscribe(_ =>
            {
                mediaPlayer.Initialize(path);
                mediaPlayer.OnVideoFinish += OnVideoFinish;
                mediaPlayer.OnVideoCancel += OnVideoCancel;
            });
        }

        private void OnVideoCancel(MediaPlayerBehavior mp, string str)
        {
            // A skip is logged as a tap event, then handled exactly like a normal end.
            AdjustManager.Instance.addEventAtButtonTap(GetSceneName(), AdjustManager.EventTapName.no, "skip");
            OnVideoFinish(mp, str);
        }

        private void OnVideoFinish(MediaPlayerBehavior mp, string str)
        {
            // Finish and cancel can both arrive for one playback. The flag lets only the first one
            // release the player and schedule the scene change.
            if(isVideoFinished)
            {
                return;
            }

            isVideoFinished = true;

            mp.Release();
            Observable.Timer(System.TimeSpan.FromSeconds(1)).Subscribe(_ =>
           {
               OpeningScene.LoadScene();

           });

            // Opening progress is saved at once, a second before the next scene is requested.
            UserInfo.SetOpeningProgress(1);
        }

        #endregion
    }
}
