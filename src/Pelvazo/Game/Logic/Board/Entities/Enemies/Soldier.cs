using System.Collections.Generic;
using Pelvazo.Game.Data;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Memento;

namespace Pelvazo.Game.Logic.Board.Entities.Enemies
{
    /// <summary>
    /// Walks its "pattern" of directions, one slide per enemy turn (AIController); a character on
    /// its way is attacked.
    /// </summary>
    public class Soldier : EnemyBase, IControllable, IMovable, IMemento, IAIControllerable
    {
        public Direction nextDirection;

        public Soldier(string variation, GameProperties properties) : base(variation)
        {
            Blocking = true;
            Type = EntityType.Soldier;
            HP = 10;
            AttackDamage = 1;
            Pattern = properties["pattern"];
        }

        /// <summary>Comma-separated Direction names, e.g. "Down,Left,Up,Right".</summary>
        public string Pattern { get; private set; }

        public int MoveIndex { get; set; }

        /// <summary>
        /// The first call of a turn carries the index before that turn's step, which undo gives
        /// back to the controller.
        /// </summary>
        public void DoControlle(int moveIndex)
        {
            MoveIndex = moveIndex;
            Record(GameManager.GameMoveCount);
        }

        protected override MoveMemento CreateMemento()
        {
            return new SoldierMemento() { MoveIndex = MoveIndex };
        }

        public List<TileBase> GetCanEnterTiles(Direction movement)
        {
            return PathSolver.GetCanEnterTiles(this, movement);
        }

        /// <summary>
        /// A soldier with nowhere to go still reports Stopped, so its turn ends.
        /// </summary>
        public override bool HandleMoveDirection(Direction movement, Direction nextDirection)
        {
            this.nextDirection = nextDirection;
            if (HandleMoveDirection(movement))
                return true;
            OnStopped();
            return false;
        }

        public override string ToString() { return string.Format("[Soldier]"); }
    }
}
