/*
 * Treasure visual built on the destructible base: on removal it plays a bump sound and an opening
 * animation chosen by whether the logic entity has a Spawns value, then deletes itself after half
 * a second. It also shows hint animations on skill start and after undo when the logic treasure
 * asks for a notification, and fades in a sparkle child when the game starts.
 */
using System;
using SolnoTec;
using Pelvazo;
using Pelvazo.Game.Logic.Board.Entities.Items;
using UnityEngine;
using DG.Tweening;

namespace Pelvazo.Game.Ui.Entity.Entities.Items
{
    public class Treasure : DestructableBaseUi
    {
        public Treasure() : base() { }

        public override void Start()
        {
            base.Start();

			this.animator = this.GetComponent<Animator>();
			this.animator.SetTrigger("NoHint");
            
			this.UpdateSprite();
        }

        /// <summary>
        /// Without an animator removal is immediate; otherwise "StarOpen" plays when Spawns has a
        /// value and "Engage" when it does not, with 0.5 seconds given to the animation.
        /// </summary>
        protected override void Destroy(object sender, EventArgs e)
        {
            if (this.animator == null)
            {
                this.OnDestroy();
                return;
            }

            AudioPlay("bump_01");
            if (this.logic.Spawns.HasValue)
            {
                animator.SetTrigger("StarOpen");
            }
            else
            {
                animator.SetTrigger("Engage");
            }

            var deathTask = new TimerTask(0.5f);
            deathTask.Finished += (bool manual) =>
            {
                this.OnDestroy();
            };

            deathTask.Start();
        }

        /// <summary>
        /// Unity also calls a MonoBehaviour method named OnDestroy when the component is destroyed,
        /// so this body runs on that path as well.
        /// </summary>
        private void OnDestroy()
        {
            
            this.DeregisterInterfaces();
            Destroy(this.gameObject);
        }

        protected override void UpdateMementoSprite()
        {

            var treasure = this.Entity as Pelvazo.Game.Logic.Board.Entities.Items.Treasure;

            if(this.animator != null)
            {
                this.animator.SetTrigger("Undo");
                this.animator.SetInteger("HP", this.logic.HP);
            }

            // The fast hint replays after an undo only when the notification flag is on and Spawns
            // has a value.
            if(treasure.DisplayNotification)
            {
                if(treasure.Spawns.HasValue)
                {
                    this.animator.SetTrigger("StarHintFast");
                }
            }
		}

        public override void SkillStarted(object sender, EventArgs args)
        {
            base.SkillStarted(sender, args);

            var treasure = this.Entity as Pelvazo.Game.Logic.Board.Entities.Items.Treasure;
            if(treasure == null)
            {
                Debug.LogError("This TreasureUi is not a treasure ...");
                return;
            }

            if(treasure.DisplayNotification)
            {
                if(treasure.Spawns.HasValue)
                {
                    this.animator.SetTrigger("StarHint");
                }
            }
        }

        public override void GameStarted(object sender, EventArgs args)
        {
            base.GameStarted(sender, args);

            // The sparkle starts fully transparent and DOTween drives its alpha from 0 to 1 over
            // one second; Color is a struct, so each step writes the changed copy back to the
            // renderer.
            var sprite = this.transform.FindChild("Sparkle").GetComponent<SpriteRenderer>();
            var color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
            sprite.gameObject.SetActive(true);
            sprite.color = color;

            DOTween.To((float value) =>
            {
                color.a = value;
                sprite.color = color;
            }, 0.0f, 1.0f, 1.0f);
        }

        public override string ToString()
        {
            return string.Format("[TreasureUi]");
        }

        private void DeathTaskFinished(bool manual)
        {
            this.OnDestroy();
        }
    }
}
