/*
 * Instantiates effect prefabs chosen by effect type and variation name from an inspector-filled
 * list, which Awake groups by type.
 */
using System.Collections.Generic;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Effects;

namespace Pelvazo.Game.Ui.Effect
{
	public class EffectPrefabFactory : MonoBehaviour
	{
		public EffectPrefab[] Prefabs;

		private Dictionary<EffectType, List<EffectPrefab>> prefabs;

		/**
		 * Convert to a doctionary for faster queries
		 */

		private void Awake ()
		{
			prefabs = new Dictionary<EffectType, List<EffectPrefab>>();
			for(int index = 0; index < Prefabs.Length; index++){
				EffectType type = Prefabs[index].EffectType;
				if(!prefabs.ContainsKey(type)){
					prefabs.Add(type, new List<EffectPrefab>());
				}
				// Entries keep inspector order within their type, and several variations may share
				// one type.
				prefabs[type].Add(Prefabs[index]);
			}
		}
	
		public GameObject CreateEffectPrefab (EffectType effectType, string variation = "default"){
			if (prefabs.ContainsKey(effectType)) {
				List<EffectPrefab> fxList = prefabs[effectType];
				foreach (EffectPrefab fx in fxList) {
					// Variation names compare case-insensitively, so "Default" matches "default",
					// and the first match in list order wins. Each call returns a new instance.
					if (fx.Variation.ToLowerInvariant() == variation.ToLowerInvariant()) {
						return Instantiate(fx.Prefab);
					}
				}
			}
			// An unknown type or an unmatched variation logs a warning and returns null.
			Debug.LogWarning("TODO: Remove this warning, if it ever happens game is broken! Unable to instantiate effect Prefab: "+effectType+", "+variation);
			return null;
		}
	}
}
