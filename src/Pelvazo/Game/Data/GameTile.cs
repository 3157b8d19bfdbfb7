/*
 * Serializable tile record: grid coordinates, a tile type, optional text properties and a
 * variation, stored as public fields.
 */
using System.Collections.Generic;
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Data
{
    [System.Serializable]
    public class GameTile
    {
        public int x;
        public int y;
        public TileType type;
        public List<GameProperty> properties;

        public string variation;

        public GameTile()
        {

        }
    }
}
