/*
 * Serializable entry linking an EffectType and a variation name to a prefab.
 */
using UnityEngine;
using System;
using Pelvazo.Game.Logic.Board.Effects;

namespace Pelvazo.Game.Ui.Effect
{
	[Serializable]
	public struct EffectPrefab
	{
		public EffectType EffectType;
		public string Variation;
		public GameObject Prefab;
	}
}
