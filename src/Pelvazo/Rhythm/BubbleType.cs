/*
 * Kinds of rhythm bubble; values start at 1, so the default 0 matches no member.
 */
using UnityEngine;

namespace Pelvazo.Rhythm
{
	[System.Serializable]
	public enum BubbleType
	{
		Note = 1,
		Papemelo
	}
}
