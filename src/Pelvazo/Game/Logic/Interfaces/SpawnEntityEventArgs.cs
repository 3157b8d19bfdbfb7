/*
 * Requests an entity type at X, Y on a floor; GameManager.EntitySpawned drops the request when
 * those coordinates have no tile.
 */
using System;

using Pelvazo.Game.Logic.Board.Floors;
using Pelvazo.Game.Logic.Board.Entities;

namespace Pelvazo.Game.Logic.Interfaces{

	public class SpawnEntityEventArgs : EventArgs
	{
		public SpawnEntityEventArgs (Floor floor, int x, int y, EntityType type)
		{
            Floor = floor;
            Type = type;
            X = x;
            Y = y;

		}

        public EntityType Type{get; private set;}

        public Floor Floor{get; private set;}

		public int X {get; private set;}
		public int Y {get; private set;}
	}
}
