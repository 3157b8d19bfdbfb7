/*
 * Carries the tile involved in a teleport, set once and read-only afterwards.
 */
using System;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Board;
namespace Pelvazo.Game.Logic.Interfaces
{
    public class TeleportingEventArgs : EventArgs
    {
        public TeleportingEventArgs(TileBase tile)
        {
            this.Tile = tile;
        }

        public TileBase Tile
        { get; private set; }
    }
}
