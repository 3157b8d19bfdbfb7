/*
 * Describes a move between tiles: the tile it left, the tile it reached, the tile after that and
 * the kind of change.
 */
using System;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Logic.Interfaces
{
	public class TileChangedEventArgs : EventArgs
	{
		public TileChangedEventArgs (TileBase tileFrom, TileBase tileTo, TileBase tileNext, TileChangeType type)
		{
			TileFrom = tileFrom;
            TileTo = tileTo;
            TileNext = tileNext;
			Type = type;
		}

		public TileBase TileFrom{ get; private set; }
        public TileBase TileTo { get; private set; }
        public TileBase TileNext { get; private set; }
        public TileChangeType Type { get; private set; }

		/// <summary>
		/// Omits TileNext, so logs show only from, to and type.
		/// </summary>
		public override string ToString ()
		{
			return string.Format ("[TileChangedEventArgs: TileFrom={0}, TileTo={1}, Type={2}]", TileFrom, TileTo, Type);
		}
	}
}
