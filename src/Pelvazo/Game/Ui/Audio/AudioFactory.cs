/*
 * Looks up audio clips by id from an inspector-filled table that Awake turns into a dictionary
 * before any lookup.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pelvazo.Game.Ui.Audio
{
	public class AudioFactory : MonoBehaviour
	{
		public AudioStruct[] Prefabs;
	
		private Dictionary<string, AudioClip> prefabs;

		/**
		 * Convert to a doctionary for faster queries
		 */

		private void Awake ()
		{
			prefabs = new Dictionary<string, AudioClip>();
			for(int index = 0; index < Prefabs.Length; index++){
				// Dictionary.Add throws on a repeated AudioId, so every id in Prefabs must be
				// unique.
				prefabs.Add(Prefabs[index].AudioId, Prefabs[index].AudioClip);
			}
		}
	
		public AudioClip CreateAudio (string audioId){
			// Unknown ids and ids mapped to no clip both log a warning and return null.
			if (!prefabs.ContainsKey (audioId)) {
				Debug.LogWarning("Unable to find this audioClip: "+audioId);
				return null;
			}
			AudioClip prefab = prefabs[audioId];
			if (prefab == null) {
				Debug.LogWarning("Unable to find this audioClip: "+audioId);
				return null;
			}
			return prefab;
		}
	}
}
