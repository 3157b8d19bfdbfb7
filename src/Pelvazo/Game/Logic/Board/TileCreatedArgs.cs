using Pelvazo.Game.Logic.Board.Floors;
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Logic.Board
{
    /// <summary>
    /// Event data for when a tile is placed on a board floor.
    /// </summary>
    public class TileCreatedArgs : System.EventArgs
    {
        public Floor Floor { get; private set; }
        public TileBase Tile { get; private set; }

        public TileCreatedArgs(Floor floor, TileBase tile)
        {
            this.Floor = floor;
            this.Tile = tile;
        }
    }
}
