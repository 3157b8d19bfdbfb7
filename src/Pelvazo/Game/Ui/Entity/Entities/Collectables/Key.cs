/*
 * Plays the hit animation and key sound when the logical key is collected by a non-memento
 * effector, and always removes the key entity afterwards. RegisterInterfaces and
 * DeregisterInterfaces subscribe and unsubscribe Collect on the entity's Collected event.
 */
using UnityEngine;
using System;
using Pelvazo.Game.Ui.Audio;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Ui.Entity.Entities.Collectables
{
    public class Key : EntityUi
    {
        Animator animator;
        
        public override void Awake()
        {
            base.Awake();
            animator = GetComponent<Animator>();
        }
        
        private void Collect(object sender, EventArgs e)
        {
            // Without an Animator the entity is destroyed silently, with no trigger or sound.
            if (animator == null)
            {
                Entity.Destroy();
                return;
            }
            var collectables = e as CollectEventArgs;
            if (collectables != null)
            {
                var memento = collectables.Effector as IMemento;
                // Example: an effector with IsMemento true, or one not implementing IMemento,
                // removes the key without animation or sound.
                if ((memento != null) && (! memento.IsMemento))
                {
                    animator.SetTrigger("Hit");
                    AudioPlay("key_01", AudioStructType.SFX);
                }
            }
            Entity.Destroy();
        }

        protected override void RegisterInterfaces()
        {
            base.RegisterInterfaces();
            var collectable = Entity as ICollectable;
            if (collectable != null)
            {
                collectable.Collected += Collect;
            }
        }

        protected override void DeregisterInterfaces()
        {
            base.DeregisterInterfaces();
            var collectable = Entity as ICollectable;
            if (collectable != null)
            {
                collectable.Collected -= Collect;
            }
        }
    }
}
