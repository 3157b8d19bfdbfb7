/*
 * Undo snapshot of an X, Y position and entity type, plus the inherited orientation.
 */
using Pelvazo.Game.Logic.Board.Entities;

namespace Pelvazo.Game.Logic.Memento
{
    public class LuggageMemento : RotateMemento
    {
        public int X { get; set; }
        public int Y { get; set; }

        public EntityType Type { get; set; }

       
    }
}
