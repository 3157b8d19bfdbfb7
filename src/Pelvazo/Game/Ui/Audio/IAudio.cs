/*
 * Contract for playing audio by id and kind, raising AudioPlayed.
 */
using UnityEngine;
using System;

namespace Pelvazo.Game.Ui.Audio
{
	public interface IAudio
	{
		event EventHandler<AudioEventArgs> AudioPlayed;
		
		void AudioPlay(string id, AudioStructType type);
	}
}
