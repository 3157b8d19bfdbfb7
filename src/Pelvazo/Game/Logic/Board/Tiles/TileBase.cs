using System;
using System.Collections.Generic;
using System.Linq;
using Pelvazo.Game.Data;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Floors;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Memento;

namespace Pelvazo.Game.Logic.Board.Tiles
{
    /// <summary>
    /// One square of a floor. CanEnter depends on the tile alone; callers test the entities on it
    /// themselves. The interaction and memento members are here for the kinds that declare
    /// IInteractable or IMemento.
    /// </summary>
    public abstract class TileBase
    {
        public event EventHandler Destroyed;
        public event EventHandler Interacted;
        public event EventHandler<DidMementoEventArgs> Memento;
        public event EventHandler<DidMementoEventArgs> DidMemento;

        protected TileBase(string variation, GameProperties properties)
        {
            Variation = variation;
            Entities = new List<EntityBase>();
            Effects = new List<IEffect>();
        }

        public int X { get; set; }
        public int Y { get; set; }
        public Floor Floor { get; set; }
        public TileType Type { get; protected set; }
        public string Variation { get; private set; }
        public bool isStart { get; protected set; }
        public List<EntityBase> Entities { get; private set; }
        public List<IEffect> Effects { get; private set; }

        public void Add(EntityBase entity)
        {
            if (!Entities.Contains(entity))
                Entities.Add(entity);
        }

        public void Remove(EntityBase entity)
        {
            Entities.Remove(entity);
        }

        public EntityBase GetEntityAtType(EntityType type)
        {
            return Entities.FirstOrDefault(e => e.Type == type);
        }

        /// <summary>
        /// The main axis wins for tiles that are not neighbours; the same tile gives Down.
        /// </summary>
        public Direction GetDirection(TileBase to)
        {
            int dx = to.X - X, dy = to.Y - Y;
            if (dx != 0 && Math.Abs(dx) >= Math.Abs(dy))
                return dx > 0 ? Direction.Right : Direction.Left;
            return dy > 0 ? Direction.Up : Direction.Down;
        }

        public int Distance(TileBase other)
        {
            return Math.Abs(other.X - X) + Math.Abs(other.Y - Y);
        }

        public virtual bool CanEnter(Direction direction) { return true; }

        public virtual bool CanJumpTile(Direction direction) { return true; }

        public virtual void Interact(EntityBase entity, Direction direction, InteractionTriggerType trigger) { }

        protected void OnInteracted()
        {
            if (Interacted != null)
                Interacted(this, EventArgs.Empty);
        }

        /// <summary>
        /// Leaves a hole: Floor.Get gives null here from now on.
        /// </summary>
        public void Destroy()
        {
            Floor.Remove(this);
            if (Destroyed != null)
                Destroyed(this, EventArgs.Empty);
        }

        #region IMemento (for the kinds that declare it)
        public bool IsMemento { get; private set; }

        MementoContainer mementoContainerInstance;
        public MementoContainer MementoContainerInstance
        {
            get { return mementoContainerInstance ?? (mementoContainerInstance = new MementoContainer()); }
            set { mementoContainerInstance = value; }
        }

        /// <summary>
        /// Only the first record of a turn is kept, so undo returns to the state before that turn.
        /// </summary>
        protected void AddMemento(MementoBase mementoData)
        {
            if (MementoContainerInstance.GetMementoAtTurn(GameManager.GameMoveCount) == null)
                MementoContainerInstance.Add(GameManager.GameMoveCount, mementoData);
        }

        protected virtual void Restore(MementoBase mementoData) { }

        public void Undo(int moveCount)
        {
            var memento = MementoContainerInstance.PopMementoAtTurn(moveCount);
            if (memento == null)
                return;
            Restore(memento);
            IsMemento = true;
            if (Memento != null)
                Memento(this, new DidMementoEventArgs(memento));
        }

        public void UndoFinished(MementoBase mementoData)
        {
            IsMemento = false;
            if (DidMemento != null)
                DidMemento(this, new DidMementoEventArgs(mementoData));
        }
        #endregion

        protected static Direction ParseDirection(GameProperties properties)
        {
            // Case-sensitive, as for the entities; a missing value gives Up.
            var value = properties["direction"];
            return value == null ? Direction.Up : (Direction)Enum.Parse(typeof(Direction), value);
        }

        public override string ToString()
        {
            return string.Format("[{0} {1},{2}]", Type, X, Y);
        }
    }
}
