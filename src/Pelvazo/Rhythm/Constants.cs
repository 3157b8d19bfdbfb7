/*
 * Shared timing and scroll values; SPEED converts note time into y units.
 */
using UnityEngine;

namespace Pelvazo.Rhythm
{
	public class Constants
	{
		public const int MAX_TIME = 50000;
		public const float SPEED = 0.00013999999f;
		public const int LOOK_AHEAD = 150000;
		public const int AUDIO_LATENCY = 8000;
	}
}
