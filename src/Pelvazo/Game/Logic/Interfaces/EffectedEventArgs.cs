/*
 * Describes an effect an effector asks for: the source, the target tile, the effect type and a
 * variation. GameManager.EffectSpawned passes these four values unchanged to board.CreateEffect.
 */
using System;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Board.Effects;
using Pelvazo.Game.Logic.Board.Entities;

namespace Pelvazo.Game.Logic.Interfaces{

	public class EffectedEventArgs : EventArgs
	{
        public EffectedEventArgs(IEffector effector, TileBase tile, EffectType type, string variation)
		{
			Effector = effector;
			Tile = tile;
			Type = type;
			Variation = variation;
		}

        public IEffector Effector {get; private set;}
		public TileBase Tile {get; private set;}
        public EffectType Type { get; private set; }
        public string Variation { get; private set; }
    }
}
