/*
 * Serializable entry linking a stage type and a variation name to a prefab.
 */
using UnityEngine;
using System;
using Pelvazo.Map.Logic;

namespace Pelvazo.Map.Ui
{
	[Serializable]
	public struct StagePrefab
	{
		public StageType StageType;
		public string Variation;
		public GameObject Prefab;
	}
}
