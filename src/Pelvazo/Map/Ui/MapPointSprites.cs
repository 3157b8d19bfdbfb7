/*
 * Serializable pairing of a map point state with its sprite.
 */
using UnityEngine;
using System;
using Pelvazo.Map.Logic;

namespace Pelvazo.Map.Ui
{
	[Serializable]
	public struct MapPointSprites
	{
		public MapPointState state;
		public Sprite sprite;
	}
}
