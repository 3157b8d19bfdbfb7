/*
 * Builds a randomized one-floor test board: a 7 by 11 grid of tiles, 25 of them turned into
 * special tiles, fifteen entities and one start tile. The board is logged as JSON and returned.
 * GetTestBoard runs the steps in order. AddTiles fills and converts the grid, the AddEntity
 * overloads create entities with properties that depend on their type, and GetRandomNormalTile
 * chooses every spot. Tiles must exist before any pick, and each pick only avoids entities already
 * added to the floor.
 */
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;
using UnityEngine;

namespace Pelvazo.Game.Data
{
    public static class GameTestData
    {
        public static GameBoard GetTestBoard()
        {
            GameBoard board = new GameBoard();
            // Unity's integer Random.Range excludes its upper bound, so the music index is 0 to
            // 11.
            board.bgm = Random.Range(0, 12);
            board.variation = "default";
            
            board.width = 7;
            board.height = 11;

            board.floors = new System.Collections.Generic.List<GameFloor>();

            GameFloor floor = CreateFloor(1);
            // Tiles are converted before any entity is placed, so entities land only on tiles left
            // Normal: 77 tiles minus 25 converted leaves 52 candidates for the 15 entities.
            AddTiles(floor, board.width, board.height);
            AddEntity(floor, EntityType.Soldier, GetRandomNormalTile(floor), "trump");
            AddEntity(floor, EntityType.Wizard, GetRandomNormalTile(floor));
            AddEntity(floor, EntityType.Thief, GetRandomNormalTile(floor));
            AddEntity(floor, EntityType.Key, GetRandomNormalTile(floor));
            AddEntity(floor, EntityType.Star, GetRandomNormalTile(floor));
            AddEntity(floor, EntityType.Star, GetRandomNormalTile(floor));
            AddEntity(floor, EntityType.Star, GetRandomNormalTile(floor));
            AddEntity(floor, EntityType.Treasure, GetRandomNormalTile(floor));
            AddEntity(floor, EntityType.Treasure, GetRandomNormalTile(floor));
            AddEntity(floor, EntityType.Treasure, GetRandomNormalTile(floor));
            AddEntity(floor, EntityType.Treasure, GetRandomNormalTile(floor));
            AddEntity(floor, EntityType.Block, GetRandomNormalTile(floor));
            AddEntity(floor, EntityType.Block, GetRandomNormalTile(floor));
            AddEntity(floor, EntityType.Block, GetRandomNormalTile(floor));
            AddEntity(floor, EntityType.Magnet, GetRandomNormalTile(floor));
            // Chosen after all entities are placed, so the start tile is a Normal tile with no
            // entity on it.
            GetRandomNormalTile(floor).type = TileType.Start;
            board.floors.Add(floor);

            // Unity's JsonUtility serializes the whole board, floors, tiles and entities included,
            // into one log line.
            Debug.Log(JsonUtility.ToJson(board));
            return board;
        }

        private static GameFloor CreateFloor(int num)
        {
            GameFloor floor = new GameFloor();
            floor.entities = new System.Collections.Generic.List<GameEntity>();
            floor.tiles = new System.Collections.Generic.List<GameTile>();
            floor.floorNum = num;

            return floor;
        }

        private static void AddEntity(GameFloor floor, EntityType type, GameTile tile)
        {
            // Overloads without a variation pass an empty string.
            AddEntity(floor, type, tile, string.Empty);
        }

        private static void AddEntity(GameFloor floor, EntityType type, GameTile tile, string variation)
        {
            // Only the tile's coordinates are used; the tile itself is not changed.
            AddEntity(floor, type, tile.x, tile.y, variation);
        }

        private static void AddEntity(GameFloor floor, EntityType type, int x, int y, string variation)
        {
            GameEntity entity = new GameEntity();
            entity.type = type;
            entity.x = x;
            entity.y = y;
            entity.variation = variation;

            // for _BREAKABLE
            if (type == EntityType.Block)
            {
                entity.properties = new System.Collections.Generic.List<GameProperty>();
                // Gives 1, 2 or 3, stored as text like every property value.
                entity.properties.Add(new GameProperty("hp", Random.Range(1, 4).ToString()));
            }
            // for _TREASURE
            else if (type == EntityType.Treasure)
            {
                entity.properties = new System.Collections.Generic.List<GameProperty>();
                entity.properties.Add(new GameProperty("hp", "1"));

                // Range(0, 2) returns 0 or 1, so roughly half the treasures get a spawn property
                // naming a star.
                if (Random.Range(0, 2) == 0)
                {
                    Debug.Log("This " + variation + " has star");
                    entity.properties.Add(new GameProperty("spawn", "star"));
                } else
                {
                    Debug.Log("This " + variation + " is empty");
                }
            }

            // for soldier
            if (type == EntityType.Soldier)
            {
                entity.properties = new System.Collections.Generic.List<GameProperty>();
                entity.properties.Add(new GameProperty("pattern", "Down,Left,Up,Right"));
            }

            // for wizard and thief
            if (type == EntityType.Wizard || type == EntityType.Thief)
            {
                entity.properties = new System.Collections.Generic.List<GameProperty>();
                // The random direction is stored as its ToString text.
                entity.properties.Add(new GameProperty("direction", DirectionExtensions.Rand().ToString()));
            }

            floor.entities.Add(entity);
        }

        private static void AddTiles(GameFloor floor, int width, int height)
        {
            GameTile tile;
            // Tiles are stored column by column: the tile at (w, h) sits at index w * height + h,
            // so (2, 3) on an 11-high floor is index 25.
            for (int w = 0; w < width; w++)
            {
                for (int h = 0; h < height; h++)
                {
                    tile = new GameTile();
                    tile.type = TileType.Normal;
                    tile.x = w;
                    tile.y = h;
                    floor.tiles.Add(tile);
                }
            }

            // Each loop below converts only tiles still Normal, so no tile is converted twice; the
            // counts add up to 25 special tiles including the goal.
            for (int i = 0; i < 6; i++)
            {
                tile = GetRandomNormalTile(floor);
                tile.type = TileType.Breakable;
                tile.properties = new System.Collections.Generic.List<GameProperty>();
                // Breakable tiles get 1 to 3 hp, like blocks.
                tile.properties.Add(new GameProperty("hp", Random.Range(1, 4).ToString()));
            }

            for (int i = 0; i < 3; i++)
            {
                tile = GetRandomNormalTile(floor);
                tile.type = TileType.Stone;
            }

            for (int i = 0; i < 3; i++)
            {
                tile = GetRandomNormalTile(floor);
                tile.type = TileType.Arrow;
                tile.properties = new System.Collections.Generic.List<GameProperty>();
                // Arrow, moving tunnel and tunnel tiles each carry a random direction as text.
                tile.properties.Add(new GameProperty("direction", DirectionExtensions.Rand().ToString()));
            }

            for (int i = 0; i < 1; i++)
            {
                tile = GetRandomNormalTile(floor);
                tile.type = TileType.Pitfall;
            }

            for (int i = 0; i < 2; i++)
            {
                tile = GetRandomNormalTile(floor);
                tile.type = TileType.MovingTunnel;
                tile.properties = new System.Collections.Generic.List<GameProperty>();
                tile.properties.Add(new GameProperty("direction", DirectionExtensions.Rand().ToString()));
            }

            for (int i = 0; i < 1; i++)
            {
                tile = GetRandomNormalTile(floor);
                tile.type = TileType.Tunnel;
                tile.properties = new System.Collections.Generic.List<GameProperty>();
                tile.properties.Add(new GameProperty("direction", DirectionExtensions.Rand().ToString()));
            }

            for (int i = 0; i < 2; i++)
            {
                tile = GetRandomNormalTile(floor);
                tile.type = TileType.Switch;
            }

            for (int i = 0; i < 3; i++)
            {
                tile = GetRandomNormalTile(floor);
                tile.type = TileType.Wall;
            }

            for (int i = 0; i < 3; i++)
            {
                tile = GetRandomNormalTile(floor);
                tile.type = TileType.Spring;
            }

            tile = GetRandomNormalTile(floor);
            // The goal is the last conversion, made while the floor still has no entities.
            tile.type = TileType.Goal;
        }

        private static GameTile GetRandomNormalTile(GameFloor floor)
        {
            // Draws random tiles until it finds one that is Normal and shares its coordinates with
            // no entity. It needs at least one such tile, since the loop keeps drawing until it
            // succeeds.
            GameTile tile = null;
            while (tile == null)
            {
                tile = floor.tiles[Random.Range(0, floor.tiles.Count)];
                foreach (GameEntity entity in floor.entities)
                {
                    if (entity.x == tile.x && entity.y == tile.y)
                    {
                        tile = null;
                        break;
                    }
                }

                // A tile that passes the entity check but is not Normal is rejected as well.
                if (tile != null && tile.type != TileType.Normal)
                {
                    tile = null;
                    continue;
                }
            }

            return tile;
        }
    }
}
