/*
 * Undo snapshot of a grid position and a tile-change count, plus the inherited orientation.
 */
namespace Pelvazo.Game.Logic.Memento
{
    public class MoveMemento : RotateMemento
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int TileChangedCount { get; set; }
    }
}
