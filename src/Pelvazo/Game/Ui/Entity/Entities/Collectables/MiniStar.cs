/*
 * Reacts to collection of a logical mini star by playing its hit animation and sound for a
 * non-memento effector, spawning a collect cloud at its position and destroying the entity.
 * Collect is attached to and detached from the entity's Collected event through the register and
 * deregister overrides.
 */
using UnityEngine;
using System;
using Pelvazo.Game.Ui.Audio;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Board.Entities.Collectables;

namespace Pelvazo.Game.Ui.Entity.Entities.Collectables
{
    public class MiniStar : EntityUi
    {
        public GameObject collectCloudPrefab;

        Animator animator;
        
        public override void Awake()
        {
            base.Awake();
            animator = GetComponent<Animator>();
        }

        public override void Start()
        {
            base.Start();
            
            var star = Entity as Logic.Board.Entities.Collectables.MiniStar;
            // A mismatched entity is only logged and not rejected.
            if (star == null)
            {
                Debug.LogError("This MiniStarUi is not a star ...");
            }
        }
        
        private void Collect(object sender, EventArgs e)
        {
            if (animator == null)
            {
                // This early return also skips the collect cloud.
                Entity.Destroy();
                return;
            }
            var collectables = e as CollectEventArgs;
            if (collectables != null)
            {
                var memento = collectables.Effector as IMemento;
                // Memento effectors and effectors that are not IMemento get no animation or sound.
                if ((memento != null) && (! memento.IsMemento))
                {
                    animator.SetTrigger("Hit");
                    AudioPlay("star_01", AudioStructType.SFX);

                }
            }
            GameObject cloud = GameObject.Instantiate(collectCloudPrefab);
            // Parented to the star's parent with false, then moved to the star's world position,
            // so the cloud appears where the star was.
            cloud.transform.SetParent(transform.parent, false);
            cloud.transform.position = transform.position;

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
