using System;

namespace Pelvazo.Game.Logic.Board.Effects
{
	/// <summary>
	/// Values start at 1, so a default of 0 matches no effect.
	/// </summary>
	[Serializable]
	public enum EffectType
	{
		/// <summary>
		/// Magnet: 引力、あれは引力だったのか…
		/// </summary>
		Magnet = 1,

		/// <summary>
		/// Attack: アタック
		/// </summary>
		Attack,
	}
}
