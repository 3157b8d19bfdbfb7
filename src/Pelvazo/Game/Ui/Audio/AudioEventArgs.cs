/*
 * Event data carrying the id of a clip to play and its AudioStructType, which listeners use to
 * choose how to play it.
 */
using System;
using UnityEngine;

namespace Pelvazo.Game.Ui.Audio
{
	public class AudioEventArgs : EventArgs
	{
		public AudioEventArgs(string id, AudioStructType type){
			this.AudioId = id;
			this.Type = type;
		}

		public AudioStructType Type { get; private set; }

		public string AudioId { get; private set; }

		public override string ToString ()
		{
			return string.Format ("[AudioEventArgs: Type={0}, AudioId={1}]", this.Type, this.AudioId);
		}
	}
}
