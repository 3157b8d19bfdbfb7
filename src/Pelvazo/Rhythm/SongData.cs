/*
 * Chart for one song: counts, background names and the note list, read and written as JSON with
 * JsonUtility.
 */
using UnityEngine;
using SolnoTec;

namespace Pelvazo.Rhythm
{
	[System.Serializable]
	public class SongData
	{
		public int trackCount;
		public int averageScore;
		public int papemeloCount;
		public string background;
		public string backgroundCover;
		public NoteData[] notes;

		public string ToJson ()
		{
			return JsonUtility.ToJson (this);
		}

		public static SongData Parse (string json)
		{
			return JsonUtility.FromJson<SongData> (json);
		}

		public static SongData LoadFromFile (string jsonFileName)
		{
			// A missing resource makes jsonAsset null, so reading text throws.
			var jsonAsset = Resources.Load (jsonFileName) as TextAsset;
			return Parse (jsonAsset.text);
		}
	}
}
