using UnityEngine;
using Pelvazo.Rhythm;

/// <summary>
/// A song in bundle "rhythm_chapter_&lt;chapter&gt;" (asset "rhythm_&lt;stage&gt;"): its chart, its
/// background and its music, which lasts length seconds.
/// </summary>
public class RhythmDataAsset : ScriptableObject
{
	[SerializeField] SongData song;
	[SerializeField] float length;
	public Sprite background;
	AudioClip clip;

	/// <summary>The chart as SongData JSON, as Stages.GetStage reads it.</summary>
	public TextAsset json
	{
		get { return new TextAsset(JsonUtility.ToJson(song)); }
	}

	public AudioClip bgm
	{
		get
		{
			if (clip == null) clip = AudioClip.Create(name, (int)(length * 44100), 1, 44100, false);
			return clip;
		}
	}
}
