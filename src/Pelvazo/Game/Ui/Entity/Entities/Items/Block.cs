/*
 * Block visual that plays a bump sound when damaged, removes itself after a short fixed delay, and
 * can start a special effect animation when the game begins.
 */
using UnityEngine;
using Pelvazo.Game.Ui.Audio;
using System;
using Pelvazo.Game.Logic.Board.Entities.Items;
using SolnoTec;
using DG.Tweening;

namespace Pelvazo.Game.Ui.Entity.Entities.Items
{
    public class Block : DestructableBaseUi
    {
		public Block () { }
		
		protected override void OnDamage(object sender, EventArgs e)
		{
			// The sound depends on having an animator, but UpdateSprite runs either way and may
			// ask the logic block to destroy itself at zero HP.
			if(this.animator != null)
			{
				AudioPlay("bump_01");
			}

			this.UpdateSprite();
		}

        /// <summary>
        /// Replaces the base teardown: after 0.3 seconds it deregisters and removes the object,
        /// without raising Destroyed or waiting on the animation length.
        /// </summary>
        protected override void Destroy(object sender, EventArgs e)
        {
            var deathTask = new TimerTask(0.3f);
            deathTask.Finished += (bool manual) =>
            {
                this.OnDestroy();
            };

            deathTask.Start();
        }

        private void OnDestroy()
        {
            this.DeregisterInterfaces();
            Destroy(this.gameObject);
        }

        public override void GameStarted(object sender, EventArgs args)
        {
            base.GameStarted(sender, args);
            
            var block = this.Entity as Pelvazo.Game.Logic.Board.Entities.Items.Block;
            if(block == null)
            {
                Debug.LogError("This BlockUi is not a block ...");
                return;
            }

            if(block.DisplayEffect)
            {
                this.animator.SetTrigger("BlockEffectRisa");
            }
        }

        public override string ToString()
        {
            return string.Format("[BlockUi]");
        }
    }
}
