/*
 * Pairs an audio id with its clip, and names the SFX and BGM kinds.
 */
using UnityEngine;
using System;

namespace Pelvazo.Game.Ui.Audio
{
	[Serializable]
	public struct AudioStruct 
	{
		public string AudioId;
		public AudioClip AudioClip;
	}

	public enum AudioStructType
	{
		SFX,
		BGM
	}
}
