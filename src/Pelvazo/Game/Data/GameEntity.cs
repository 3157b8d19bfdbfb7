/*
 * Serializable entity record: grid position, type, optional variation and key/value properties,
 * such as a Treasure's "spawn".
 */
using System;
using System.Collections.Generic;
using Pelvazo.Game.Logic.Board.Entities;

namespace Pelvazo.Game.Data
{

    [Serializable]
    public class GameEntity
    {
        public int x;
        public int y;
        public EntityType type;
        public List<GameProperty> properties;
        public string variation;
    }
}
