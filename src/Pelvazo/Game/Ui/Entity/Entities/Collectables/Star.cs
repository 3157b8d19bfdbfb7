/*
 * Drives a logical star's view. On Start it plays a Stole animation when the star's isFromStole
 * flag is set; on collection it plays the hit animation and star sound for a non-memento effector,
 * then destroys the entity. Collect is attached and detached through the register and deregister
 * overrides.
 */
using UnityEngine;
using System;
using Pelvazo.Game.Ui.Audio;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Board.Entities.Collectables;

namespace Pelvazo.Game.Ui.Entity.Entities.Collectables
{
    public class Star : EntityUi
    {
        Animator animator;
        
        public override void Awake()
        {
            base.Awake();
            animator = GetComponent<Animator>();
        }

        public override void Start()
        {
            base.Start();
            
            var star = Entity as Logic.Board.Entities.Collectables.Star;
            if (star == null)
            {
                Debug.LogError("This StarUi is not a star ...");
                // Returning here skips the isFromStole check for entities that are not a logical
                // Star.
                return;
            }
            if (star.isFromStole)
            {
                animator.SetTrigger("Stole");
            }
        }
        
        private void Collect(object sender, EventArgs e)
        {
            if (animator == null)
            {
                // Without an Animator the star is removed with no trigger or sound.
                Entity.Destroy();
                return;
            }
            var collectable = e as CollectEventArgs;
            if (collectable != null)
            {
                var memento = collectable.Effector as IMemento;
                // Example: an effector whose IsMemento is true collects the star silently.
                if ((memento != null) && (! memento.IsMemento))
                {
                    animator.SetTrigger("Hit");
                    AudioPlay("star_01", AudioStructType.SFX);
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
