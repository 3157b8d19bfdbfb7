/*
 * Undo snapshot of a switch's execution count and enabled flag.
 */
namespace Pelvazo.Game.Logic.Memento
{
    public class SwitchMemento : MementoBase
    {
        public int ExecuteCount { get; set; }
        public bool Enable { get; set; }
    }
}
