using UnityEngine;
using Pelvazo.Game.Ui.Audio;
using System;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Ui.Entity.Entities
{
    public abstract class EntityUi : MonoBehaviour, IAudio
    {
        #region Variables
        /// <summary>
        /// The backing sprite renderer for this EntityUi
        /// </summary>
        private SpriteRenderer sprite;
        /// <summary>
        /// The event handler for when an audio file is played for this entity
        /// </summary>
        private EventHandler<AudioEventArgs> audioPlayed;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Initializes a new instance of the <see cref="EntityUi"/> class.
        /// </summary>
        protected EntityUi() { }
        #endregion

        #region Event(s)
        /// <summary>
        /// Occurs when this unit has been destroyed
        /// </summary>
        public EventHandler Destroyed;

        /// <summary>
        /// Occurs when this entity has played an audio file
        /// </summary>
        public event EventHandler<AudioEventArgs> AudioPlayed
        {
            add
            {
                // Adding and removing under the same lock keeps concurrent subscribers from losing
                // each other's handlers.
                lock (this)
                {
                    this.audioPlayed += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this.audioPlayed -= value;
                }
            }
        }
        #endregion

        #region Propert(y|ies)
        /// <summary>
        /// Gets or sets the entity.
        /// </summary>
        /// <value>The entity that this EntityUi visualizes.</value>
        public EntityBase Entity { get; set; }
        #endregion

        #region Method(s)
        /// <summary>
        /// Initialize component references here
        /// </summary>
        public virtual void Awake()
        {
            this.sprite = this.GetComponent<SpriteRenderer>();
        }

        /// <summary>
        /// Initialize Unity stuffs here
        /// </summary>
        public virtual void Start()
        {
            // Registration happens in Start, not Awake, because Entity is assigned after the
            // object is created.
            this.RegisterInterfaces();
            // Entity must already be set when Start runs, or these subscriptions throw.
            this.Entity.Destroyed += Destroy;
            this.Entity.ForceDestroyed += ForceDestroy;
        }

        /// <summary>
        /// Sets the layer of the entity
        /// </summary>
        public virtual void SetLayer()
        {
            if (sprite != null)
            {
                this.sprite.sortingLayerName = "Entity";
                // The order keeps the row and adds the old order's last two digits, so Y = 3 with
                // a prior order of 1205 gives 1000 - 300 + 5 = 705. Higher rows draw behind lower
                // ones, and any offset below 100 set on the prefab survives repeated calls.
                this.sprite.sortingOrder = 1000 - this.Entity.Tile.Y * 100 + (this.sprite.sortingOrder % 100);
            }
        }

        /// <summary>
        /// Destroy this entity
        /// </summary>
        /// <param name="sender">The sender of this destroy method call</param>
        /// <param name="e">The arguments provided to this destroy method call</param>
        protected virtual void Destroy(object sender, EventArgs e)
        {
            // Listeners hear Destroyed before the handlers are detached and before the GameObject
            // goes away.
            if(this.Destroyed != null)
            {
                this.Destroyed(this, EventArgs.Empty);
            }

            this.DeregisterInterfaces();

            // The check covers a GameObject Unity has already destroyed, which compares as null.
            if(this.gameObject)
            {
                Destroy(this.gameObject);
            }
        }
        
        /// <summary>
        /// Force Destroy this entity
        /// </summary>
        /// <param name="sender">The sender of this destroy method call</param>
        /// <param name="e">The arguments provided to this destroy method call</param>
        private void ForceDestroy(object sender, EventArgs e)
        {
            if(this.Destroyed != null)
            {
                this.Destroyed(this, EventArgs.Empty);
            }
            
            this.DeregisterInterfaces();

            if(this.gameObject)
            {
                Destroy(this.gameObject);
            }
        }

        /// <summary>
        /// With no subscribers the id is dropped and nothing plays.
        /// </summary>
        public void AudioPlay(string id, AudioStructType type = AudioStructType.SFX)
        {
            if (this.audioPlayed != null)
            {
                this.audioPlayed(this, new AudioEventArgs(id, type));
            }
        }

        /// <summary>
        /// Called when a skill has been started
        /// </summary>
        /// <param name="sender">The sender of this event</param>
        /// <param name="args">The data supplied to this event</param>
        public virtual void SkillStarted(object sender, EventArgs args) { }

        /// <summary>
        /// Called when a the game has been started
        /// </summary>
        /// <param name="sender">The sender of this event</param>
        /// <param name="args">The data supplied to this event</param>
        public virtual void GameStarted(object sender, EventArgs args) { }

        /// <summary>
        /// Registers the interfaces that this entity uses to listen to events
        /// </summary>
        protected virtual void RegisterInterfaces()
        {
            var movable = this.Entity as IMovable;
            if (movable != null)
            {
                // This lambda is never removed, so DeregisterInterfaces leaves the movable entity
                // holding a reference to this object.
                movable.TileChanging += (object sender, TileChangedEventArgs e) =>
                {
                    this.SetLayer();
                };
            }
        }

        /// <summary>
        /// Deregisters the interfaces that this entity uses to listen to events
        /// </summary>
        protected virtual void DeregisterInterfaces()
        {

        }
        #endregion
    }
}
