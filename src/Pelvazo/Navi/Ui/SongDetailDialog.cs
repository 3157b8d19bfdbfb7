/*
 * A dialog for one Music entry: it shows the picture, name and description, and plays the track as
 * a preview after loading the chapter's asset bundle. Create gives it the Music before Start reads
 * it. OnClick starts or stops playback, Update moves a fill bar and rewinds at the end, and
 * Dismiss stops playback, restarts the background music and unloads the chapter bundle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Pelvazo.Common.Ui;
using Pelvazo.Common.Audio;
using Pelvazo.Common.Asset;

namespace Pelvazo.Navi.Ui
{
	public class SongDetailDialog : UiDialog
	{
		[SerializeField]
		private AudioSource audioSource;

		[SerializeField]
		private Text name;

		[SerializeField]
		private Text time;

		[SerializeField]
		private Text title;

		[SerializeField]
		private Text descr;

		[SerializeField]
        private AudioClip audioClip;

		[SerializeField]
		private Image progress;

		[SerializeField]
		private Image image;

		[SerializeField]
		private Toggle play;

		[SerializeField]
		private Toggle pause;

		private float totalTime;

		private float currentTime;

		private Music music;

		public static SongDetailDialog Create(Music music)
		{
			// Start runs later than Instantiate, so music is set before Start reads it.
			SongDetailDialog dialog = Resources.Load<SongDetailDialog>("SongDetailDialog");
			dialog = Instantiate<SongDetailDialog>(dialog);
			dialog.music=music;
			return dialog;
		}


		void Start()
		{
			// {0:D3} pads the id to three digits: id 7 gives music_img_007.
			image.sprite = SongListPanel.asset.LoadSprite (string.Format ("music_img_{0:D3}", music.id));	
			image.SetNativeSize ();
			name.text = music.name;
			descr.text = music.descr;
		}

		private void SetAudioClip(AudioClip audioClip)
		{
			this.audioClip = audioClip;
            audioSource=GetComponent<AudioSource>();
			if (audioClip != null)
			{
                this.audioSource.clip = audioClip;
                this.totalTime = audioClip.length;
                // 125.4 seconds shows as 2分5秒.
                time.text = ((Int32)(totalTime / 60)).ToString() + "分" + ((Int32)(totalTime % 60)).ToString() + "秒"; 
            }
		}

        public override void OnVisivleAnimationFinished()
        {
            AudioManager.StopBGM();
        }

		public override void Dismiss()
		{
			StopMusic ();
            SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM();
            // The same bundle name that StartMusic loads.
            AssetBundleManager.Unload("rhythm_chapter_" + music.chapter);

            base.Dismiss();
		}
				
		public void OnClick()
		{
			if (play.isOn) {
                StartMusic();
			} else {
                StopMusic();
			}
		}

        private void StartMusic()
        {

            var loadingOption = new LoadingView.Option();
            loadingOption.type = LoadingView.Option.LoadingType.NOW_LOADING;
            loadingOption.color = new Color(0, 0, 0, 0);
            loadingOption.autoHide = false;
            // The loading view is transparent and doesn't hide itself, so the callback hides it
            // whether or not the bundle loaded.
            SingletonMonoBehaviour<LoadingView>.Instance.Show(loadingOption);

            AssetBundleManager.LoadAssetBundle("rhythm_chapter_" + music.chapter, (AssetBundle ab, string error) =>
            {
                if (ab )
                {
                    RhythmDataAsset rhythmData = ab.LoadAsset<RhythmDataAsset>("rhythm_" + music.stage);
                    this.SetAudioClip(rhythmData.bgm);
                    pause.isOn = true;
                    // Playback resumes at currentTime, so stopping and playing again continues
                    // from the same point.
                    audioSource.time = currentTime;
                    audioSource.Play();
                }
                SingletonMonoBehaviour<LoadingView>.Instance.Hide();
            }
            );
        }

        private void StopMusic()
        {
            play.isOn = true;
            audioSource.Stop();
		}

		void Update()
		{
			if (audioSource.isPlaying) {
                this.currentTime = audioSource.time;
			}
            this.progress.fillAmount = currentTime / totalTime;

            // At the clip's length playback stops and rewinds to 0; before any clip is set
            // totalTime is 0, so this branch also runs every frame.
            if (this.currentTime >= this.totalTime) {      
				StopMusic ();
				audioSource.time = 0;
				this.currentTime = 0;
			}
		}
     }
}
