/*
 * Base for board entities, holding the blocking flag, the entity type, the variation and the
 * occupied tile. It offers two removal paths. Destroy and ForceDestroy both call Tile.Remove and
 * then raise different events, so listeners can tell normal destruction from forced destruction.
 * Destroy is virtual and forwards the caller's args. ForceDestroy cannot be overridden and sends
 * EventArgs.Empty.
 */
using Constants;
using System;
using Pelvazo.Game.Logic.Board.Effects;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Memento;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Data;
using System.Collections.Generic;
using Pelvazo.Game.Logic.Board.Games;
using Pelvazo.Game.Logic.Board.World;
using Pelvazo.Game.Logic.Board.Entities.Heroes;
using Pelvazo.Game.Logic.Board.Entities.Props;

namespace Pelvazo.Game.Logic.Board.Entities
{
    public abstract class EntityBase
    {
        // Event
        public event EventHandler Destroyed;
        /// <summary>
        /// Raised only by ForceDestroy, never by Destroy.
        /// </summary>
        public event EventHandler ForceDestroyed;

        public EntityBase()
        {
            // Entities default to non-blocking; subclasses such as Thief and Wizard set it to
            // true.
            Blocking = false;
        }

        /// <summary>
        /// Chains to the parameterless constructor so the Blocking default still applies.
        /// </summary>
        public EntityBase(string variation)
            : this()
        {
            Variation = variation;
        }

        public bool Blocking
        {
            get;
            protected set;
        }

        public EntityType Type
        {
            get;
            protected set;
        }

        // Variation of the entity
        public string Variation
        {
            get;
            private set;
        }

        #region Methods
        /// <summary>
        /// Tile must be set before Destroy or ForceDestroy, since both call Tile.Remove on it.
        /// </summary>
        public TileBase Tile
        {
            get;
            set;
        }

        /// <summary>
        /// Empty hook; subclasses override it to record state for a given move count.
        /// </summary>
        protected virtual void AddMemento(int moveCount, MementoBase mementoData) { }

        /// <summary>
        /// Default destroy method
        /// </summary>
        public virtual void Destroy(EventArgs args = null)
        {
            // Handlers of Destroyed run only after Tile.Remove has been called.
            Tile.Remove(this);

            // args defaults to null and is passed to handlers unchanged.
            if (Destroyed != null)
                Destroyed(this, args);
        }

        /// <summary>
        /// Forceful destroy of the entity
        /// </summary>
        public void ForceDestroy()
        {
            Tile.Remove(this);

            if (ForceDestroyed != null)
                ForceDestroyed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns true for every direction unless a subclass overrides it.
        /// </summary>
        public virtual bool IsResponceAction(Direction inDirection) { return true; }
        #endregion

    }
}
