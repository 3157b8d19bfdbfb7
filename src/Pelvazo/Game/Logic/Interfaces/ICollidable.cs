/*
 * Contract for an object that entities can collide with; CanCollide tells whether a collision
 * applies, and Collide gets both entities, the tile change phase and the tile moved from.
 */
using System;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface ICollidable
	{
		event EventHandler Collided;

		bool CanCollide { get; }

		/// <param name="entityEffected">Return maker entity</param>
		/// <param name="entityEffector">Access point entity</param>
		void Collide(EntityBase entityEffected, EntityBase entityEffector, TileChangeType type, TileBase tileFrom);
	}
}
