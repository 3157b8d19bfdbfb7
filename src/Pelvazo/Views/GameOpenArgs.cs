/*
 * Holds the values for opening a game; all are set once by the constructor, and afterwards only
 * the memento flag can change.
 */
namespace Pelvazo.Views
{
    public class GameOpenArgs
    {
        public GameOpenArgs(int map, int level, Game.Logic.Board.Entities.EntityType character, int move, int key, TutorialInfo tutorial, bool isMemento, int freeMementoCount)
        {
            this.Map = map;
            Level = level;
            Character = character;
            Move = move;
            Key = key;
            this.Tutorial = tutorial;
            IsMemento = isMemento;
            FreeMementoCount = freeMementoCount;
        }
        public int Map { get; private set; }
        public int Level { get; private set; }
        public Game.Logic.Board.Entities.EntityType Character { get; private set; }
        public int Move { get; private set; }
        public int Key { get; private set; }
        public TutorialInfo Tutorial { get; private set; }
        public bool IsMemento { get; private set; }
        public int FreeMementoCount { get; private set; }

        /// <summary>
        /// A one-way switch: it sets IsMemento to true and nothing here clears it, so args built
        /// with false can later be marked as a memento.
        /// </summary>
        public void MementoFlagOn()
        {
            IsMemento = true;
        }
    }
}
