/*
 * Moves one board entity along a fixed, repeating list of directions, one step each time Move is
 * called, and tells listeners when that step has settled. The constructor subscribes to whichever
 * capability events the entity offers. Pause, stop, teleport-arrival and jump-landing events
 * restart a short finish timer, and the timer's Finished event is handled by OnMoveFinished.
 * Movement, teleport-start, jump-start and kill events only cancel that timer. The shared
 * moveIndex is advanced by each step and rewound by memento undo, and destroying the entity
 * unhooks everything and drops the controller from its AIManager.
 */
using System;
using System.Collections.Generic;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Entities.Enemies;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Logic.Controllers.AI
{
    public class AIController : IController
    {
        #region Constants

        /// <summary>
        /// Delay handed to every finish timer, so a move is reported finished only after the entity
        /// has stayed settled this long without another movement event.
        /// </summary>
        private const float TIMEMOVEFINISHED = 0.15f;

        #endregion

        #region Private Members

        protected AIManager aiManager;
        /// <summary>
        /// The one pending finish timer, if any; each restart stops the previous timer before
        /// replacing it.
        /// </summary>
        private SolnoTec.Task MoveFinish;
        /// <summary>
        /// Built only when the entity is a Soldier; for any other entity it stays null.
        /// </summary>
        private List<Direction> directionPattern;

        /// <summary>
        /// Steps taken so far, read modulo the pattern length; with three entries and moveIndex 4,
        /// the next step uses entry 1.
        /// </summary>
        private int moveIndex;

        #endregion

        /// <summary>
        /// Entity is assigned before RegisterEvents because every subscription casts Entity. For a
        /// Soldier, Pattern is split on commas and each piece is parsed by name with Enum.Parse. A
        /// piece that names no Direction member, including an empty one, makes Enum.Parse throw
        /// ArgumentException.
        /// </summary>
        public AIController(AIManager manager, EntityBase entity)
        {
            Entity = entity;
            aiManager = manager;

            RegisterEvents();

            Soldier soldier = entity as Soldier;
            if (soldier != null)
            {
                directionPattern = new List<Direction>();
                string[] patterns = soldier.Pattern.Split(',');
                foreach (string direction in patterns)
                {
                    directionPattern.Add((Direction)Enum.Parse(typeof(Direction), direction));
                }

                // The soldier faces its first pattern direction before any move is issued.
                if (directionPattern.Count > 0 && soldier is IRotatable)
                {
                    ((IRotatable) soldier).Rotate(directionPattern[0]);
                }
            }
        }

        public event EventHandler<ControllerMovedIssuedArgs> MoveIssued;
        public event EventHandler MoveFinished;
        public event EventHandler BackFinished;

        #region IController Members

        /// <summary>
        /// Set to true by AIManager before Move and cleared when the move finishes; the manager
        /// reads it to tell when every controller is done.
        /// </summary>
        public bool IsAcceptingInput { get; set; }

        public EntityBase Entity { get; private set; }

        /// <summary>
        /// With no entity the controller leaves the turn at once without raising MoveFinished.
        /// </summary>
        public void Move()
        {
            if (Entity == null)
            {
                IsAcceptingInput = false;
                return;
            }

            Swipe();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Subscribes only to the interfaces the entity implements, using method groups that
        /// DeregisterEvents removes in the same way.
        /// </summary>
        private void RegisterEvents()
        {
            // Damageable.
            IDamageable damageable = Entity as IDamageable;
            if (damageable != null)
            {
                damageable.Killed += Killed;
            }

            // ChangeTileable
            IChangeTile changeTile = Entity as IChangeTile;
            if (changeTile != null)
            {
                changeTile.TileChangeFinished += TileChangeFinished;
            }

            // Movable
            IMovable movable = Entity as IMovable;
            if (movable != null)
            {
                movable.Moved += Moving;
                movable.Paused += Paused;
                movable.Stopped += Stopped;
            }

            // Teleportable
            ITeleportable teleportable = Entity as ITeleportable;
            if (teleportable != null)
            {
                teleportable.Teleporting += Teleporting;
                teleportable.Teleported += Teleported;
            }

            // Jumpable
            IJumpable jumpable = Entity as IJumpable;
            if (jumpable != null)
            {
                jumpable.Jumping += Jumping;
                jumpable.Jumped += Jumped;
            }
            
            // MementoComponent
            IMemento memento = Entity as IMemento;
            if (memento != null)
            {
                memento.DidMemento += MementoBackFinished;
            }

            // On destruction, handlers are removed first. OnMoveFinished(false) then reports the
            // turn as finished, so the manager does not wait on this entity. Last, the entry is
            // dropped from the manager's dictionary.
            Entity.Destroyed += ((sender, e) =>
                                     {
                                         DeregisterEvents();
                                         OnMoveFinished(false);
                                         aiManager.Remove(Entity);
                                     });
        }

        private void DeregisterEvents()
        {
            // Damageable.
            IDamageable damageable = Entity as IDamageable;
            if (damageable != null)
            {
                damageable.Killed -= Killed;
            }

            // ChangeTileable
            IChangeTile changeTile = Entity as IChangeTile;
            if (changeTile != null)
            {
                changeTile.TileChangeFinished -= TileChangeFinished;
            }

            // Movable
            IMovable movable = Entity as IMovable;
            if (movable != null)
            {
                movable.Moved -= Moving;
                movable.Paused -= Paused;
                movable.Stopped -= Stopped;
            }

            // Teleportable
            ITeleportable teleportable = Entity as ITeleportable;
            if (teleportable != null)
            {
                teleportable.Teleporting -= Teleporting;
                teleportable.Teleported -= Teleported;
            }

            // Jumpable
            IJumpable jumpable = Entity as IJumpable;
            if (jumpable != null)
            {
                jumpable.Jumping -= Jumping;
                jumpable.Jumped -= Jumped;
            }

            // MementoComponent
            IMemento memento = Entity as IMemento;
            if (memento != null)
            {
                memento.DidMemento -= MementoBackFinished;
            }
        }


        /// <summary>
        /// Reads the entry at the current index and then advances moveIndex, so the following
        /// offset-0 lookup sees the next entry. With moveIndex 2 and three entries, it returns
        /// entry 2 and leaves moveIndex at 3, which maps to entry 0.
        /// </summary>
        private Direction PickDirection()
        {
            Direction direction = PickDirectionAtOffset();
            moveIndex++;
            return direction;
        }

        /// <summary>
        /// Wraps moveIndex plus offset around the pattern length. On every call it also passes the
        /// current moveIndex to DoControlle when the entity is IAIControllerable, which happens
        /// twice per Swipe: once before the increment and once after.
        /// </summary>
        protected virtual Direction PickDirectionAtOffset(int offset = 0)
        {
            int index = (moveIndex + offset) % directionPattern.Count;

            if (Entity is IAIControllerable)
            {
                ((IAIControllerable) Entity).DoControlle(moveIndex);
            }

            return directionPattern[index];
        }

        /// <summary>
        /// If the entity is already moving, nothing is issued and IsAcceptingInput keeps its
        /// current value.
        /// </summary>
        private void Swipe()
        {
            var movable = Entity as IMovable;
            if (movable.IsMoving)
            {
                return;
            }

            Direction direction = PickDirection();
            Direction nextDirection = PickDirectionAtOffset();

            var controllable = Entity as IControllable;
            // The entity gets both the step to take now and the one that follows it.
            controllable.HandleMoveDirection(direction, nextDirection);

            if (MoveIssued != null)
            {
                MoveIssued(this, new ControllerMovedIssuedArgs(direction));
            }
        }

        /// <summary>
        /// A manual call returns without clearing IsAcceptingInput or raising MoveFinished.
        /// </summary>
        protected virtual void OnMoveFinished(bool manual = false)
        {
            if (manual)
            {
                return;
            }

            IsAcceptingInput = false;

            if (MoveFinished != null)
            {
                MoveFinished(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Undo of a soldier memento restores the saved index exactly; any other memento type steps
        /// the index back by one.
        /// </summary>
        protected virtual void MementoBackFinished(object sender, DidMementoEventArgs e)
        {
            if (e.MementoData is Memento.SoldierMemento)
            {
                moveIndex = ((Memento.SoldierMemento) e.MementoData).MoveIndex;
            }
            else
            {
                --moveIndex;
            }
        }

        /// <summary>
        /// Does nothing here; subclasses may override it.
        /// </summary>
        protected virtual void TileChangeFinished(object sender, TileChangedEventArgs e)
        {
        }

        /// <summary>
        /// Renewed motion cancels the pending finish so the step is not reported while the entity
        /// is still moving.
        /// </summary>
        protected virtual void Moving(object sender, MovedEventArgs e)
        {
            if (MoveFinish != null)
               MoveFinish.Stop();
        }

        /// <summary>
        /// A pause restarts the settle timer, so finish is reported only if no movement event
        /// follows within the delay.
        /// </summary>
        protected virtual void Paused(object sender, StoppedEventArgs e)
        {
            if (MoveFinish != null)
               MoveFinish.Stop();
            
            MoveFinish = new SolnoTec.TimerTask(TIMEMOVEFINISHED);
            MoveFinish.Finished  += OnMoveFinished;
            MoveFinish.Start();
        }

        /// <summary>
        /// Same restart as Paused, for a full stop.
        /// </summary>
        protected virtual void Stopped(object sender, StoppedEventArgs e)
        {
            if (MoveFinish != null)
               MoveFinish.Stop();
            
            MoveFinish = new SolnoTec.TimerTask(TIMEMOVEFINISHED);
            MoveFinish.Finished  += OnMoveFinished;
            MoveFinish.Start();
        }

        /// <summary>
        /// Cancels the pending finish while the teleport is under way.
        /// </summary>
        protected virtual void Teleporting(object sender, TeleportingEventArgs e)
        {
            if (MoveFinish != null)
               MoveFinish.Stop();
        }

        /// <summary>
        /// Arrival restarts the settle timer.
        /// </summary>
        protected virtual void Teleported(object sender, EventArgs e)
        {
            if (MoveFinish != null)
               MoveFinish.Stop();
            
            MoveFinish = new SolnoTec.TimerTask(TIMEMOVEFINISHED);
            MoveFinish.Finished  += OnMoveFinished;
            MoveFinish.Start();
        }

        /// <summary>
        /// Cancels the pending finish for the duration of the jump.
        /// </summary>
        protected virtual void Jumping(object sender, JumpEventArgs e)
        {
            if (MoveFinish != null)
               MoveFinish.Stop();
        }

        /// <summary>
        /// Landing restarts the settle timer.
        /// </summary>
        protected virtual void Jumped(object sender, EventArgs e)
        {
            if (MoveFinish != null)
               MoveFinish.Stop();
            
            MoveFinish = new SolnoTec.TimerTask(TIMEMOVEFINISHED);
            MoveFinish.Finished  += OnMoveFinished;
            MoveFinish.Start();
        }

        /// <summary>
        /// Only cancels the pending timer; it does not report a finish itself.
        /// </summary>
        protected virtual void Killed(object sender, EventArgs e)
        {
            if (MoveFinish != null)
               MoveFinish.Stop();
        }

        #endregion
    }
}
