/*
 * Describes a jump: the landing tile, the tile jumped over, the direction, the distance and its
 * kind. All are set once in the constructor.
 */
using System;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Board;
namespace Pelvazo.Game.Logic.Interfaces
{
    public class JumpEventArgs : EventArgs
    {
		public JumpEventArgs (TileBase tile, TileBase jumpOverTile, Direction direction, int distance, Type jumpType)
		{
			Tile = tile;
			this.JumpOverTile = jumpOverTile;
			Orientation = direction;
			Distance = distance;
			JumpType = jumpType;
		}

		public TileBase Tile {get; private set;}
		public TileBase JumpOverTile {get; private set;}
		public Direction Orientation { get; private set;}
        public int Distance { get; private set; }
        public JumpEventArgs.Type JumpType { get; private set; }

		/// <summary>
		/// Separates a full Jump from a JumpShort.
		/// </summary>
		public enum Type
		{
			Jump, 
			JumpShort,
		};
    }
}
