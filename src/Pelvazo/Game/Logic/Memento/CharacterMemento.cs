/*
 * Undo snapshot of a character. It adds an IgnoreEffect value, a spawn position and type, and the
 * collected entity types to the inherited position and orientation.
 */
using System.Collections.Generic;
using Pelvazo.Game.Data;
using Pelvazo.Game.Logic.Board.Entities;

namespace Pelvazo.Game.Logic.Memento
{
    public class CharacterMemento : MoveMemento
    {
        public int IgnoreEffect { get; set; }

        public int SpawnX { get; set; }
        public int SpawnY { get; set; }

        /// <summary>
        /// Starts as an empty list, so a new memento returns null only if a caller assigns null.
        /// </summary>
        private List<EntityType> collectedTypes = new List<EntityType>();

        public List<EntityType> CollectedTypes
        {
            get
            {
                return collectedTypes;
            }
            set
            {
                collectedTypes = value;
            }
        }

        public EntityType SpawnEntityType;
    }
}
