/*
 * Requests a tile type at X, Y on a floor; GameManager.TileSpawned forwards these values to
 * board.CreateTile.
 */
using System;

using Pelvazo.Game.Logic.Board.Floors;
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Logic.Interfaces{

	public class SpawnTileEventArgs : EventArgs
	{
		public SpawnTileEventArgs (Floor floor, int x, int y, TileType type)
		{
			Floor = floor;
			Type = type;
			X = x;
			Y = y;
		}
		
		public TileType Type{get; private set;}
		
		public Floor Floor{get; private set;}
		
		public int X {get; private set;}
		public int Y {get; private set;}
	}
}
