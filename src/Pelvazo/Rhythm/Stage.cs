/*
 * Stage bundles a song's background, audio and parsed chart. Stages.GetStage fills one from a
 * RhythmDataAsset and parses its json text on every call.
 */
using UnityEngine;

namespace Pelvazo.Rhythm
{
	[System.Serializable]
	public class Stage
	{
		public int stage;
		public int difficulty;
		public Sprite songBackground;
		public AudioClip songAudio;
		public SongData songData;

		public Sprite GetSongBackground ()
		{
			return songBackground;
		}

		public AudioClip GetAudioClip ()
		{
			return songAudio;
		}

		public SongData GetSongData ()
		{
			return songData;
		}
	}

	public class Stages
	{
		public static Stage GetStage (int stageId, int difficulty, RhythmDataAsset asset)
		{
			// Only songData, songBackground and songAudio are set; stage and difficulty stay 0.
			Stage stage = new Stage ();
			stage.songData = SongData.Parse (asset.json.text);
			stage.songBackground = asset.background;
			stage.songAudio = asset.bgm;
			return stage;
		}
	}
}
