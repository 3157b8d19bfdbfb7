/*
 * Undo snapshot of a soldier's MoveIndex and Moved flag, on top of position and orientation.
 */
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Logic.Memento
{
    public class SoldierMemento : MoveMemento
    {
        public int MoveIndex { get; set; }
        public bool Moved { get; set; }
    }
}
