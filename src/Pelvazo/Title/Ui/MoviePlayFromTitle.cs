/*
 * Plays the title movie and reports when it ends. PlayVideo stops background music, hides the
 * loading overlay and starts the player one second later. Finish and cancel both end in
 * OnVideoFinish, which runs once per play: it resumes music, releases the player, records opening
 * progress 1 and fires FinishedPlayed after another second.
 */
namespace Pelvazo.Title.Ui {

using UnityEngine;
using UniRx;
using MediaPlayer;
using Pelvazo.Common.Audio;
using Pelvazo.Common.Ui;
using System;

public class MoviePlayFromTitle : MonoBehaviour {

	public Action FinishedPlayed;

	public MediaPlayerBehavior	mediaPlayer;
	public string				path;

	private bool				isVideoFinished;
	private bool				isVideoPlaying;

	public bool IsVideoPlaying
	{
		get {
			return this.isVideoPlaying;
		}
	}

	public void PlayVideo()
	{
		AudioManager.StopBGM();

		this.isVideoFinished = false;
		this.isVideoPlaying = true;

		LoadingView.Instance.Hide();
		Observable.Timer (System.TimeSpan.FromSeconds (1.0f))
			.Subscribe (_ => {
				// 前のパネルが残らないよう1秒スリープ
				this.mediaPlayer.Initialize (this.path);
				this.mediaPlayer.OnVideoFinish += OnVideoFinish;
				this.mediaPlayer.OnVideoCancel += OnVideoCancel;
			});
	}

	public void SetProgressPercent(int percent)
	{
		if (this.mediaPlayer != null)
		{
			this.mediaPlayer.SetProgressPercent(percent);
		}
	}

	private void OnVideoCancel(MediaPlayerBehavior mp, string str)
	{
		AdjustManager.Instance.addEventAtButtonTap ("MovieScene", AdjustManager.EventTapName.no, "skip");
		OnVideoFinish (mp, str);
	}
	
	private void OnVideoFinish(MediaPlayerBehavior mp, string str)
	{
		// Finish and cancel can both arrive, and this flag keeps the cleanup from running twice.
		if (this.isVideoFinished)
			return;
		
		this.isVideoFinished = true;
		// Cleared before FinishedPlayed fires, so its handlers see IsVideoPlaying as false.
		this.isVideoPlaying = false;

		// BGMを再開.
		AudioManager.Instance.PlayBGM();

		// 動画再生後に、上手くダウンロードが走らないので
		mp.Release ();
		
		// バグがあるらしいので
		Observable.Timer (System.TimeSpan.FromSeconds (1.0f))
			.Subscribe (_ => {
				if (this.FinishedPlayed != null)
					this.FinishedPlayed ();
		});

		UserInfo.SetOpeningProgress (1);
	}
}

}
