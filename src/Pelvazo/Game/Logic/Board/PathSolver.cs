using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Entities.Enemies;
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Logic.Board
{
    /// <summary>
    /// Board solver. A helper to get information about the game board, especially to solve paths.
    ///
    /// This class is responsible for providing functionality to:
    /// - GetPath: resolve a path based on an entities position and a direction
    /// 
    /// </summary>
    public class PathSolver
    {
		/// <summary>
		/// Steps move tiles from origin; example: origin (2,3), Right, move 2 gives (4,3) if X
		/// grows by 1 per step.
		/// </summary>
		TileBase GetNextTile(TileBase origin, Direction movement, int move)
		{
            int x = origin.X + movement.GetXModifier() * move;
            int y = origin.Y + movement.GetYModifier() * move;	
            return origin.Floor.Get(x, y);
		}

        public List<TileBase> GetPath(EntityBase entity, Direction movement)
        {
            return GetPath(entity.Tile, movement);
        }

        /// <summary>
        /// Cuts the path at the first tile that refuses entry, keeping only the tiles before it.
        /// </summary>
        public List<TileBase> GetCanEnterTiles(EntityBase entity, Direction movement)
        {
            List<TileBase> path = GetPath(entity, movement);

            int i = 0;
            foreach(TileBase tile in path){
                if (!tile.CanEnter (movement)) {
                    path.RemoveRange(i, path.Count - i);
                    break;
                }
                i++;
            }
            return path;
        }

        public TileBase GetTileJump(EntityBase entity, Direction movement, int distance = 1)
		{
			TileBase jumpTile = GetNextTile(entity.Tile, movement, distance);
				
            // Fails on an off-board tile, an enemy there, or a tile that blocks entry or jumping
            // from the side faced.
            if (jumpTile == null || jumpTile.Entities.OfType<EnemyBase>().Any()
                                 || !jumpTile.CanEnter(movement.Opposite())
                                 || !jumpTile.CanJumpTile(movement.Opposite()))
				return null;
			
            return jumpTile;
		}
		
        public List<TileBase> GetPath(TileBase currentTile, Direction movement)
        {
            List<TileBase> path = new List<TileBase>();
            if (currentTile == null)
            {
                Debug.LogWarning("This entity is not on the board");
                return path;
            }
            
            Floors.Floor floor = currentTile.Floor;

            // Caps the walk at the upper bound of the axis moved along, one less than its size.
            int limitLoop = floor.BoardTiles.GetUpperBound(movement.GetXModifier() != 0 ? 0 : 1);

            TileBase nextTile = currentTile;
            for (int i = 0; i < limitLoop; i++)
            {
                TileBase nextGet = GetNextTile(nextTile, movement, i + 1);

                // Stops at the board edge.
                if (nextGet == null)
                    return path;

                path.Add(nextGet);
                currentTile = nextGet;

                // With this cheat flag on, the path holds at most one tile.
                if (CheatManager.Instance.IsHitomasu)
                    break;
            }

            return path;
        }
    }
}
