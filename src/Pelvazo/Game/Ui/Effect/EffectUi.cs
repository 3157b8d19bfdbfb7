/*
 * Base Unity component that displays an IEffect, sorts its sprite by tile row, forwards audio
 * requests through AudioPlayed, and destroys its GameObject once the effect signals Destroyed.
 * Subclasses hook RegisterInterfaces in Start and DeregisterInterfaces during teardown.
 */
using System;
using UnityEngine;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Ui.Audio;

namespace Pelvazo.Game.Ui.Effect {
    public abstract class EffectUi : MonoBehaviour, IAudio {
        public event EventHandler<AudioEventArgs> AudioPlayed;
        public EventHandler Destroyed;
        public IEffect Effect { get; set; }
        private SpriteRenderer sprite;

        public void Awake() {
            this.sprite = GetComponentInChildren<SpriteRenderer>();
        }

        public virtual void Start() {
            RegisterInterfaces();
            // Effect must be assigned before Start runs, or this dereference fails.
            this.Effect.Destroyed += Destroy;
        }
        
        public virtual void SetLayer() {
            if (this.sprite != null) {
                this.sprite.sortingLayerName = "Entity";
                // Larger Y gives a lower order, so the sprite draws behind; the old order's last
                // two digits are kept, e.g. Y=3 and order 105 give 1000-300+5=705.
                this.sprite.sortingOrder = 
                    1000 - this.Effect.Tile.Y * 100 + this.sprite.sortingOrder % 100;
            }
        }
        

        public void AudioPlay(string id, AudioStructType type = AudioStructType.SFX) {
            if (this.AudioPlayed != null) {
                this.AudioPlayed(this, new AudioEventArgs(id, type));
            }
        }

        /// <summary>
        /// Listeners hear Destroyed before deregistration and removal of the GameObject.
        /// </summary>
        protected virtual void Destroy(object sender, EventArgs e) {
            if (this.Destroyed != null) {
                this.Destroyed(this, EventArgs.Empty);
            }
            DeregisterInterfaces();
            Destroy(this.gameObject);
        }
        
        protected virtual void RegisterInterfaces() {
            
        }

        protected virtual void DeregisterInterfaces() {
            
        }
    }
}
