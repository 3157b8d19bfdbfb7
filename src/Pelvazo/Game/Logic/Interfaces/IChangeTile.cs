/*
 * Contract for an object that moves between tiles in three phases, start, change and finish, each
 * with its own call and its own TileChangedEventArgs event.
 */
using System;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface IChangeTile
	{
		event EventHandler<TileChangedEventArgs> TileChangeStarted;
		event EventHandler<TileChangedEventArgs> TileChanging;
		event EventHandler<TileChangedEventArgs> TileChangeFinished;

		int TileChangedCount{ get; }

		/// <summary>
		/// nextTile is optional and defaults to null, so callers may leave out the tile after
		/// toTile; the same holds for the other two phase calls.
		/// </summary>
		void StartChangeTile(TileBase fromTile, TileBase toTile, TileBase nextTile = null);
		void ChangeTile(TileBase fromTile, TileBase toTile, TileBase nextTile = null);
		void FinishChangeTile(TileBase fromTile, TileBase toTile, TileBase nextTile = null);
	}
}
