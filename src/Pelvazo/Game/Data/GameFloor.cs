/*
 * Serializable board floor, holding its number, its entities and its tiles.
 */
using System;
using System.Collections.Generic;

namespace Pelvazo.Game.Data
{

    [Serializable]
    public class GameFloor
    {
        public int floorNum;
        public List<GameEntity> entities;
        public List<GameTile> tiles;
    }
}
