/*
 * Holds one floor's tiles in a width-by-height grid indexed [x, y], where Up means y plus one. Add
 * and Remove write the slot at the tile's own coordinates and throw for coordinates outside the
 * grid. Get returns null for such coordinates instead.
 */
using System.Collections.Generic;
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Logic.Board.Floors
{
    public class Floor
    {
        TileBase[,] boardTiles;
        
        public Floor (int width, int height)
        {
            boardTiles = new TileBase[width, height];
        }
        
        public TileBase[,] BoardTiles       => boardTiles;
        
        public void Add(TileBase tile)          => boardTiles[tile.X, tile.Y] = tile;
        
        public void Remove(TileBase tile)       => boardTiles[tile.X, tile.Y] = null;

        public TileBase Get(int x, int y)
        {
            if (x < boardTiles.GetLowerBound(0) || x > boardTiles.GetUpperBound(0))
                return null;

            if (y < boardTiles.GetLowerBound(1) || y > boardTiles.GetUpperBound(1))
                return null;

            return boardTiles[x, y];
        }

        /// <summary>
        /// The dictionary always has all four directions. For a tile at (0, 0), the Down and Left
        /// values are null.
        /// </summary>
        public Dictionary<Direction, TileBase> GetNeighbors(TileBase tile)
        {
            return new Dictionary<Direction, TileBase>
            {
                { Direction.Up, Get(tile.X, tile.Y + 1) },
                { Direction.Right, Get(tile.X + 1, tile.Y) },
                { Direction.Down, Get(tile.X, tile.Y - 1) },
                { Direction.Left, Get(tile.X - 1, tile.Y) }
            };
        }
    }
}
