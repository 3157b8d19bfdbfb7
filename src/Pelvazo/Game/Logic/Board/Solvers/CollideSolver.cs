/*
 * Runs collision callbacks between a moving entity and the other entities on its destination tile.
 * A Leave change aimed at coordinates outside the floor, or at an empty slot, returns true before
 * any other check, even during undo. Otherwise collisions fire on both sides, and the result is
 * false.
 */
using System;
using SolnoTec.ExtensionMethods;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Logic.Board.Solvers
{
    public class CollideSolver : ISolver
    {
        bool CanSolve(ICollidable entity, TileBase tile, TileChangeType type)
        {
            IMemento memento = entity as IMemento;
            if(memento != null){
                if(memento.IsMemento){
                    return false;
                }
            }

            if (entity == null)
                return false;
            
            // On Enter, one entity already on the tile is enough; for other change types the tile
            // must hold at least two.
            if (type == TileChangeType.Enter && tile.Entities.Count < 1)
                return false;

            if (type != TileChangeType.Enter && tile.Entities.Count < 2)
                return false;

            return true;
        }
        
        /// <summary>
        /// The check fails only when the floor lookup at tileTo's coordinates returns null; entity
        /// and tileFrom are not consulted.
        /// </summary>
        bool CanEnterDestination(EntityBase entity, TileBase tileFrom, TileBase tileTo)
        {
            // Check if the destination exists, e.g. exists in the range of the boardarray.
            TileBase nextGet = tileTo.Floor.Get(tileTo.X, tileTo.Y);
            if (nextGet == null)
            {
                return false;
            }
            return true;
        }

        public bool Solve(EntityBase entity, TileChangedEventArgs e)
        {
            TileBase entityTileFrom = e.TileFrom;
            TileBase entityTileTo = e.TileTo;
            ICollidable source = entity as ICollidable;

            if(e.Type == TileChangeType.Leave)
            {
                //今いるマスが見えないマスでない場合
                if (!CanEnterDestination(entity, entityTileFrom, entityTileTo))
                {
                    //1マス進むための移動先にタイルがない場合
                    return true;
                }
            }
            
            if (!CanSolve(source, entityTileTo, e.Type))
                return false;
            
            foreach (EntityBase target in entityTileTo.Entities.Clone())
            {
                if (entity == target)
                    continue;
                
                // Both calls pass the same arguments, target then mover. The target's own Collide
                // runs only when the target is ICollidable.
                source.Collide(target, entity, e.Type, e.TileFrom);

                ICollidable targetSource = target as ICollidable;
                if (targetSource != null)
                    targetSource.Collide(target, entity, e.Type, e.TileFrom);
            }

            return false;
        }
    }
}
