/*
 * Shared visual for entities with hit points: it mirrors the logic entity's HP into an Animator
 * integer, reacts to damage and undo events, and removes its object once the current animation has
 * played. Start runs the base wiring first, then looks up the Animator and the logic object that
 * the handlers read.
 */
using System;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Entities.Items;
using Pelvazo.Game.Logic.Interfaces;
using SolnoTec;
using DG.Tweening;

namespace Pelvazo.Game.Ui.Entity.Entities.Items
{
    public class DestructableBaseUi : EntityUi
    {
        protected Animator animator;
        protected DestructableBase logic;

        public DestructableBaseUi() : base() { }

        public override void Start()
        {
            base.Start();

            this.animator = this.GetComponent<Animator>();
            this.logic = this.Entity as DestructableBase;

            this.UpdateSprite();
        }

        /// <summary>
        /// Pushes HP to the "HP" animator integer; at zero or below it also tells the logic entity
        /// to destroy itself, so damage that empties HP ends here.
        /// </summary>
        protected virtual void UpdateSprite()
        {
            if(this.animator != null)
            {
                this.animator.SetInteger("HP", this.logic.HP);
            }

            if(this.logic.HP <= 0)
            {
                Debug.Log(this.ToString() + " is destroyed");
                this.logic.Destroy(null);
            }
        }

        /// <summary>
        /// Sets the "Undo" trigger before the HP value and, unlike UpdateSprite, never calls
        /// Destroy even when HP is zero or below.
        /// </summary>
        protected virtual void UpdateMementoSprite()
        {
            if(this.animator != null)
            {
                this.animator.SetTrigger("Undo");
                this.animator.SetInteger("HP", this.logic.HP);
            }
        }

        protected virtual void OnDamage(object sender, EventArgs e)
        {
            this.UpdateSprite();
        }

        protected virtual void OnMemento(object sender, DidMementoEventArgs e)
        {
            this.UpdateMementoSprite();
        }

        /// <summary>
        /// Deregisters at once so no damage or undo events reach the object while it waits, then
        /// waits the length of the current layer 0 state (0 without an animator) before removal;
        /// the Destroyed event is not raised here.
        /// </summary>
        protected override void Destroy(object sender, EventArgs e)
        {
            var total = 0.0f;

            if(this.animator != null)
            {
                total = this.animator.GetCurrentAnimatorStateInfo(0).length;
            }

            this.DeregisterInterfaces();
            var deathTask = new TimerTask(total);
            deathTask.Finished += (bool manual) =>
            {
                Destroy(this.gameObject);
            };

            deathTask.Start();
        }

        protected override void RegisterInterfaces()
        {
            base.RegisterInterfaces();
            
            var damageable = this.Entity as IDamageable;
            if (damageable != null)
            {
                damageable.Damaged += this.OnDamage;
            }

            var memento = this.Entity as IMemento;
            if (memento != null)
            {
                memento.Memento += this.OnMemento;
            }
        }

        protected override void DeregisterInterfaces()
        {
            base.DeregisterInterfaces();

            var damageable = this.Entity as IDamageable;
            if (damageable != null)
            {
                damageable.Damaged -= this.OnDamage;
            }

            var memento = this.Entity as IMemento;
            if (memento != null)
            {
                memento.Memento -= this.OnMemento;
            }
        }
    }
}
