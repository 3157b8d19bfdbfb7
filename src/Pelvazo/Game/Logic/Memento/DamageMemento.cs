/*
 * Undo snapshot of hit points and a spawn entity type.
 */
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Effects;

namespace Pelvazo.Game.Logic.Memento
{
    public class DamageMemento : MementoBase
    {
        public int Hp { get; set; }
        public EntityType SpawnType { get; set; }
    }
}
