// Stand-in for the native movie player (global MediaPlayerBehavior; namespace MediaPlayer): a movie "plays" for
// MovieLength seconds of game time, then OnVideoFinish is raised; Skip() or a tap while it plays raises OnVideoCancel.
using System;
using UnityEngine;

namespace MediaPlayer
{
	public enum PlayState { Idle, Playing, Ended }
}

public class MediaPlayerBehavior : MonoBehaviour
{
	public const float MovieLength = 5f;

	public event Action<MediaPlayerBehavior, string> OnVideoFinish;
	public event Action<MediaPlayerBehavior, string> OnVideoCancel;

	public MediaPlayer.PlayState State { get; private set; }
	public int ProgressPercent { get; private set; }

	float played;

	public void Initialize(string path)
	{
		played = 0;
		State = MediaPlayer.PlayState.Playing;
		Console.WriteLine("[MediaPlayer] play " + path);
	}

	/// <summary>The download progress shown over the movie.</summary>
	public void SetProgressPercent(int percent) { ProgressPercent = percent; }

	public void Skip()
	{
		if (State != MediaPlayer.PlayState.Playing) return;
		State = MediaPlayer.PlayState.Ended;
		Console.WriteLine("[MediaPlayer] skipped");
		if (OnVideoCancel != null) OnVideoCancel(this, "");
	}

	public void Release()
	{
		State = MediaPlayer.PlayState.Idle;
		Console.WriteLine("[MediaPlayer] release");
	}

	void Update()
	{
		if (State != MediaPlayer.PlayState.Playing) return;
		if (Input.GetMouseButtonDown(0)) { Skip(); return; }
		played += Time.deltaTime;
		if (played < MovieLength) return;
		State = MediaPlayer.PlayState.Ended;
		Console.WriteLine("[MediaPlayer] finished");
		if (OnVideoFinish != null) OnVideoFinish(this, "");
	}
}
