/*
 * Maps toy ids to image names, loaded as JSON from a resource.
 */
using UnityEngine;

namespace Pelvazo.Rhythm
{
	[System.Serializable]
	public class ToyImage
	{
		public int id;
		public string imageName;
	}

	/// <summary>
	/// The array sits inside a wrapper object because JsonUtility cannot parse a bare top-level
	/// JSON array.
	/// </summary>
	[System.Serializable]
	public class ToyImages
	{
		public ToyImage[] data;

		public string ToJson ()
		{
			return JsonUtility.ToJson (this);
		}

		public static ToyImages Parse (string json)
		{
			return JsonUtility.FromJson<ToyImages> (json);
		}

		public static ToyImages LoadFromFile (string jsonFileName)
		{
			var jsonAsset = Resources.Load (jsonFileName) as TextAsset;
			return Parse (jsonAsset.text);
		}
	}
}
