using System;
using System.Collections.Generic;
using Pelvazo.Game.Logic.Board.Solvers;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Memento;

namespace Pelvazo.Game.Logic.Board.Entities
{
    /// <summary>
    /// Sliding, turning and undo shared by the characters, the enemies and the luggage; each
    /// subclass declares the interfaces it answers to. The view (or any driver) walks a move:
    /// StartChangeTile, ChangeTile and FinishChangeTile for each tile of Moved, then Stop. A solver
    /// that asks to stop makes the mover Pause, and the driver then calls Stop.
    /// </summary>
    public abstract class MovableEntity : EntityBase
    {
        public event EventHandler<MovedEventArgs> Moved;
        public event EventHandler<StoppedEventArgs> Paused;
        public event EventHandler<StoppedEventArgs> Stopped;
        public event EventHandler<TileChangedEventArgs> TileChangeStarted;
        public event EventHandler<TileChangedEventArgs> TileChanging;
        public event EventHandler<TileChangedEventArgs> TileChangeFinished;
        public event EventHandler Rotated;
        public event EventHandler Collided;
        public event EventHandler<DidMementoEventArgs> Memento;
        public event EventHandler<DidMementoEventArgs> DidMemento;

        // ISolver: the moving entity owns and runs its solvers.
        readonly CollideSolver collideSolver = new CollideSolver();
        readonly AttackSolver attackSolver = new AttackSolver();
        readonly InteractSolver interactSolver = new InteractSolver();
        readonly EffectSolver effectSolver = new EffectSolver();
        bool paused;
        bool blocked;
        protected bool dead;

        protected MovableEntity(string variation) : base(variation)
        {
            Orientation = Direction.Down;
            SpeedBoost = 1f;
        }

        public PathSolver PathSolver { get; set; }
        public Direction Orientation { get; protected set; }
        public bool IsMoving { get; protected set; }
        /// <summary>Tiles per second; a view step lasts 1 / (Speed * SpeedBoost) seconds.</summary>
        public float Speed { get { return 10f; } }
        public float SpeedBoost { get; set; }
        public int TileChangedCount { get; private set; }
        public bool CanCollide { get { return true; } }

        public void Rotate(Direction direction)
        {
            Orientation = direction;
            if (Rotated != null)
                Rotated(this, EventArgs.Empty);
        }

        #region Moving
        public virtual bool HandleMoveDirection(Direction movement)
        {
            var path = PathSolver.GetCanEnterTiles(this, movement);
            if (path.Count == 0)
            {
                Rotate(movement);
                return false;
            }
            Record(GameManager.GameMoveCount);
            Rotate(movement);
            Move(path);
            return true;
        }

        /// <summary>
        /// Sends a mover on from the tile it stands on (an arrow); with nowhere to go it stops there.
        /// </summary>
        public bool HandleMoveDirection(Direction movement, TileBase tile)
        {
            Rotate(movement);
            var path = PathSolver.GetCanEnterTiles(this, movement);
            if (path.Count == 0)
            {
                Pause();
                return false;
            }
            Move(path);
            return true;
        }

        public virtual bool HandleMoveDirection(Direction movement, Direction nextDirection)
        {
            return HandleMoveDirection(movement);
        }

        public void Move(List<TileBase> tiles)
        {
            IsMoving = true;
            paused = false;
            if (Moved != null)
                Moved(this, new MovedEventArgs(tiles));
        }

        public void Pause()
        {
            if (!IsMoving || paused)
                return;
            paused = true;
            if (Paused != null)
                Paused(this, new StoppedEventArgs(Tile.X, Tile.Y));
        }

        public void Stop()
        {
            if (!IsMoving)
                return;
            IsMoving = false;
            paused = false;
            OnStopped();
        }

        protected void OnStopped()
        {
            if (Stopped != null)
                Stopped(this, new StoppedEventArgs(Tile.X, Tile.Y));
        }

        /// <summary>Ends a move without Stopped (jumps and teleports report their own end).</summary>
        protected void EndMove()
        {
            IsMoving = false;
            paused = false;
        }

        public void StartChangeTile(TileBase fromTile, TileBase toTile, TileBase nextTile = null)
        {
            // A hole, or a wall switched shut since the path was made, stops the mover before it.
            bool stop = Solve(fromTile, toTile, nextTile, TileChangeType.Leave)
                || !toTile.CanEnter(fromTile.GetDirection(toTile));
            if (!stop)
                stop = Solve(fromTile, toTile, nextTile, TileChangeType.Enter);
            if (stop)
                Pause();
            if (TileChangeStarted != null)
                TileChangeStarted(this, new TileChangedEventArgs(fromTile, toTile, nextTile, TileChangeType.Enter));
        }

        public void ChangeTile(TileBase fromTile, TileBase toTile, TileBase nextTile = null)
        {
            if (dead)
                return;
            Tile.Remove(this);
            Tile = toTile;
            toTile.Add(this);
            TileChangedCount++;
            if (Solve(fromTile, toTile, nextTile, TileChangeType.OnChange))
                Pause();
            if (TileChanging != null)
                TileChanging(this, new TileChangedEventArgs(fromTile, toTile, nextTile, TileChangeType.OnChange));
        }

        public void FinishChangeTile(TileBase fromTile, TileBase toTile, TileBase nextTile = null)
        {
            if (dead)
                return;
            if (Solve(fromTile, toTile, nextTile, TileChangeType.OnFinish))
                Pause();
            if (TileChangeFinished != null)
                TileChangeFinished(this, new TileChangedEventArgs(fromTile, toTile, nextTile, TileChangeType.OnFinish));
        }

        /// <summary>
        /// Collisions and attacks both run; the tiles and effects only when nothing stopped the
        /// mover.
        /// </summary>
        bool Solve(TileBase from, TileBase to, TileBase next, TileChangeType type)
        {
            var e = new TileChangedEventArgs(from, to, next, type);
            blocked = false;
            bool stop = collideSolver.Solve(this, e);
            if (type == TileChangeType.Leave)
                return stop;
            stop |= attackSolver.Solve(this, e);
            stop |= blocked;
            if (!stop && !dead)
                stop = interactSolver.Solve(this, e) || effectSolver.Solve(this, e);
            return stop || dead;
        }

        /// <summary>
        /// Called for both sides of a collision. As the mover (entityEffector), a blocking entity
        /// on the tile ahead stops it there.
        /// </summary>
        public virtual void Collide(EntityBase entityEffected, EntityBase entityEffector, TileChangeType type, TileBase tileFrom)
        {
            if (entityEffector != this || type != TileChangeType.Enter || !entityEffected.Blocking)
                return;
            blocked = true;
            if (Collided != null)
                Collided(this, EventArgs.Empty);
        }
        #endregion

        #region Memento
        public bool IsMemento { get; private set; }

        MementoContainer mementoContainerInstance;
        public MementoContainer MementoContainerInstance
        {
            get { return mementoContainerInstance ?? (mementoContainerInstance = new MementoContainer()); }
            set { mementoContainerInstance = value; }
        }

        protected virtual MoveMemento CreateMemento() { return new MoveMemento(); }

        /// <summary>Keeps where the mover was before its first move of the turn.</summary>
        protected void Record(int moveCount)
        {
            var memento = CreateMemento();
            memento.X = Tile.X;
            memento.Y = Tile.Y;
            memento.orientation = Orientation;
            memento.TileChangedCount = TileChangedCount;
            AddMemento(moveCount, memento);
        }

        protected override void AddMemento(int moveCount, MementoBase mementoData)
        {
            if (MementoContainerInstance.GetMementoAtTurn(moveCount) == null)
                MementoContainerInstance.Add(moveCount, mementoData);
        }

        public virtual void Undo(int moveCount)
        {
            var memento = MementoContainerInstance.PopMementoAtTurn(moveCount) as MoveMemento;
            if (memento == null)
                return;
            IsMemento = true;
            var tile = Tile.Floor.Get(memento.X, memento.Y);
            Tile.Remove(this);
            Tile = tile;
            tile.Add(this);
            Orientation = memento.orientation;
            TileChangedCount = memento.TileChangedCount;
            OnUndo(memento);
            if (Memento != null)
                Memento(this, new DidMementoEventArgs(memento));
        }

        protected virtual void OnUndo(MoveMemento memento) { }

        public void UndoFinished(MementoBase mementoData)
        {
            IsMemento = false;
            if (DidMemento != null)
                DidMemento(this, new DidMementoEventArgs(mementoData));
        }
        #endregion
    }
}
