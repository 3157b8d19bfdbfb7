/*
 * Lets a moving entity that can attack hit every damageable entity on the tile it has just
 * entered. It acts only on Enter changes and not while the mover is being undone. It returns true
 * once at least one attack has been made.
 */
using SolnoTec.ExtensionMethods;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Entities.Characters;
using Pelvazo.Game.Logic.Board.Entities.Enemies;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Logic.Board.Solvers
{
    public class AttackSolver : ISolver
    {
        bool CanSolve(TileChangeType type, IAttack entity, Tiles.TileBase tile)
        {
            IMemento memento = entity as IMemento;
            if(memento != null){
                if(memento.IsMemento){
                    return false;
                }
            }

            if (type != TileChangeType.Enter)
                return false;
            
            if (entity == null)
                return false;
            
            // An empty destination tile leaves nothing to hit.
            if (tile.Entities.Count == 0)
                return false;

            return true;
        }

        public bool Solve(EntityBase movingEntity, TileChangedEventArgs e)
        {
            bool result = false;
            var entityTile = e.TileTo;
            IAttack entity = movingEntity as IAttack;

            if (!CanSolve(e.Type, entity, entityTile))
                return result;

            // The mover itself is skipped, and a Wizard never attacks a CharacterBase. So a Wizard
            // entering a tile that holds only itself and a character gets false.
            foreach (EntityBase targetEntity in entityTile.Entities.Clone())
            {
                if (targetEntity == movingEntity)
                    continue;

                if (entity as Wizard != null && targetEntity as CharacterBase != null)
                    continue;
                
                IDamageable damageable = targetEntity as IDamageable;
                if (damageable != null)
                {
                    entity.Attack(damageable);
                    result = true;
                }
            }

            return result;
        }
    }
}
