/*
 * Serializable board description, with its size, settings and floors of tiles and entities.
 * CheckValidity scans every floor for a start tile, a goal tile and a key source, and throws
 * GameDataException for the first one missing. GetTilesUsed and GetEntitiesUsed build lists of
 * distinct (type, variation) pairs. GetTilesUsed also writes the board variation into tiles that
 * lack their own, so it changes the floors it reads.
 */
using System;
using System.Collections.Generic;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Data
{
    [Serializable]
    public class GameBoard
    {

        public int noaHudFlag;
        public int bgm;
        /// <summary>
        /// Fallback variation that GetTilesUsed copies into tiles whose variation is null, empty or
        /// "default".
        /// </summary>
        public string variation;
        public int width;
        public int height;
        public int move;
        public int freeMementoCount;
        public List<GameFloor> floors;

        /// <summary>
        /// A keyNumber of 0 marks a stage without keys and skips the key requirement.
        /// </summary>
        public void CheckValidity(int keyNumber)
        {
            bool hasStart = false;
            bool hasGoal = false;
            bool hasKey = false;

            foreach (GameFloor floor in floors)
            {
                foreach (GameTile tile in floor.tiles)
                {
                    // A StartStone tile also counts as a start.
                    if (tile.type == TileType.Start || tile.type == TileType.StartStone)
                    {
                        hasStart = true;
                    }
                    else if (tile.type == TileType.Goal)
                    {
                        hasGoal = true;
                    }
                }

                foreach (GameEntity entity in floor.entities)
                {
                    // A key can exist directly or come from a Treasure whose "spawn" property is
                    // "key".
                    if (entity.type == EntityType.Key)
                    {
                        hasKey = true;
                        // This break leaves only this floor's entity loop, and later floors are
                        // still scanned. The one below leaves only the property loop.
                        break;
                    }
                    if (entity.type == EntityType.Treasure)
                    {
                        foreach (GameProperty property in entity.properties)
                        {
                            if (property.key == "spawn" && property.value == "key")
                            {
                                hasKey = true;
                                break;
                            }
                        }
                    }
                }
            }

            if (keyNumber == 0) // Key を使わないタイプのステージ
                hasKey = true;

            // The checks run in a fixed order, so a board missing both start and goal reports only
            // the start.
            if (!hasStart) throw new GameDataException("No Start Tile defined.");
            if (!hasGoal) throw new GameDataException("No Goal Tile defined.");
            if (!hasKey) throw new GameDataException("No Key Entity defined.");
        }

        public List<KeyValuePair<TileType, string>> GetTilesUsed()
        {
            List<KeyValuePair<TileType, string>> tileList = new List<KeyValuePair<TileType, string>>();

            foreach (GameFloor floor in floors)
            {
                foreach (GameTile tile in floor.tiles)
                {
                    // This assignment stays on the tile, so any later read of tile.variation sees
                    // the board variation instead of the blank or "default".
                    if (tile.variation == null || tile.variation == string.Empty || tile.variation == "default")
                    {
                        tile.variation = variation;
                    }
                    
                    KeyValuePair<TileType, string> pair = new KeyValuePair<TileType, string>(tile.type, tile.variation);
                    // KeyValuePair equality compares both fields, so the same tile type with two
                    // variations gives two entries.
                    if (!tileList.Contains(pair))
                        tileList.Add(pair);
                }
            }

            return tileList;
        }

        public List<KeyValuePair<EntityType, string>> GetEntitiesUsed()
        {
            List<KeyValuePair<EntityType, string>> entityList = new List<KeyValuePair<EntityType, string>>();

            // Key and Star with "default" are always listed first, even when no floor has
            // entities; the Contains checks on the empty list always pass.
            KeyValuePair<EntityType, string> key = new KeyValuePair<EntityType, string>(EntityType.Key, "default");
            if (!entityList.Contains(key))
                entityList.Add(key);

            KeyValuePair<EntityType, string> star = new KeyValuePair<EntityType, string>(EntityType.Star, "default");
            if (!entityList.Contains(star))
                entityList.Add(star);

            foreach (GameFloor floor in floors)
            {
                foreach (GameEntity entity in floor.entities)
                {
                    // Unlike tiles, a missing entity variation becomes "default" rather than the
                    // board variation, and the entity itself is left unchanged.
                    string variation = (!string.IsNullOrEmpty(entity.variation)) ? entity.variation : "default";
                    KeyValuePair<EntityType, string> pair = new KeyValuePair<EntityType, string>(entity.type, variation);
                    if (!entityList.Contains(pair))
                        entityList.Add(pair);
                }
            }

            return entityList;
        }
    }
}
