/*
 * Contract for an effect on a tile, with the IEffector it came from and a priority; Apply acts on
 * an entity and returns a bool.
 */
using System;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Board.Effects;


namespace Pelvazo.Game.Logic.Interfaces
{
	public interface IEffect
	{
		event EventHandler Activated;
		event EventHandler Destroyed;

		IEffector EffectOrigin { get; }
		TileBase Tile { get; }
		int Priority { get; }

		bool Apply(Board.Entities.EntityBase entity);
		void Destroy();
	}
}
