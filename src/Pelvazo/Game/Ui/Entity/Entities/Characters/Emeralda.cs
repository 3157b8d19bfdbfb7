/*
 * Shows the Emeralda character with one prefab per facing direction. The current facing's
 * renderers go on the Entity sorting layer and the rest on Default, and this is reapplied on each
 * rotation outside teleport. It also ties the Skill child of the Down animator to the logical
 * Emeralda's ignoreEffect value: the skill start shows it, and damage taken while the value is
 * positive hides it and plays Damaged. A memento that needs a cut-in shows it again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities.Characters;

namespace Pelvazo.Game.Ui.Entity.Entities.Characters
{
    public class Emeralda : CharacterBaseUi
    {
        [Tooltip("Emeralda prefab when she is going down")]
        public GameObject EmeraldaFront;
        [Tooltip("Emeralda prefab when she is going up")]
        public GameObject EmeraldaBack;
        [Tooltip("Emeralda prefab when she is going left")]
        public GameObject EmeraldaLeft;
        [Tooltip("Emeralda prefab when she is going right")]
        public GameObject EmeraldaRight;

        public override void Awake()
        {
            base.Awake();
            Instantiate(EmeraldaBack, Direction.Up);
            Instantiate(EmeraldaFront, Direction.Down);
            Instantiate(EmeraldaLeft, Direction.Left);
            Instantiate(EmeraldaRight, Direction.Right);
            // Read after the four Instantiate calls, once the direction instances exist.
            sprites = GetComponentsInChildren<SpriteRenderer>();
        }

        public override void Start()
        {
            base.Start();

            SetLayer();
            UpdateCharacterPrefab();
        }

        protected override void OnRotate(object sender, EventArgs e)
        {
            var characterBase = Entity as Logic.Board.Entities.Characters.CharacterBase;
            if (characterBase == null)
                return;
            if (characterBase.IsTeleporting)
                return;
            UpdateCharacterPrefab();
        }

        private void UpdateCharacterPrefab()
        {
            var character = Entity as Logic.Board.Entities.Characters.CharacterBase;
            if (character == null)
                return;
            foreach (KeyValuePair<Direction, SpriteRenderer[]> directionSprite in directionSprites)
            {
                foreach (SpriteRenderer spriteRenderer in directionSprite.Value)
                {
                    // Example: Orientation Up puts all Up renderers on Entity and every other
                    // direction's renderers on Default.
                    if (directionSprite.Key == character.Orientation)
                    {
                        spriteRenderer.sortingLayerName = "Entity";
                    }
                    else
                    {
                        spriteRenderer.sortingLayerName = "Default";
                    }
                }
            }
        }

        protected override void SetAnimatorState(string state, bool value)
        {
            foreach (var animator in animators.Values)
            {
                // Disabled or inactive animators are skipped and keep their previous values.
                if (!animator.isActiveAndEnabled)
                    continue;
                animator.SetBool(state, value);
            }
        }

        protected override void SetAnimatorTrigger(string name)
        {
            foreach (var animator in animators.Values)
            {
                if (!animator.isActiveAndEnabled)
                    continue;
                animator.SetTrigger(name);
            }
        }
        
        public override string ToString()
        {
            return string.Format("[EmeraldaUi]");
        }

        public override void SkillStarted(object sender, EventArgs args)
        {
            base.SkillStarted(sender, args);
            // Only the Down animator is triggered, and its Skill child must exist because the
            // result of FindChild is dereferenced directly.
            animators[Direction.Down].SetTrigger("Skill");

            GameObject skill = animators[Direction.Down].transform.FindChild("Skill").gameObject;
            skill.SetActive(true);
        }

        protected override void Damaged(object sender, Logic.Interfaces.DamageEventArgs damageEvent)
        {
            // The cast is not null-checked, so the entity must be the logical Emeralda.
            Logic.Board.Entities.Characters.Emeralda emeralda = Entity as Logic.Board.Entities.Characters.Emeralda;

            // Example: with ignoreEffect 1 the Skill child is hidden and Damaged fires on every
            // active animator before the base handling; with 0 only the base handling runs.
            if (0 < emeralda.ignoreEffect)
            {
                GameObject skill = animators[Direction.Down].transform.FindChild("Skill").gameObject;
                skill.SetActive(false);

                DamagedAnimationStarted(sender, damageEvent);
            }

            base.Damaged(sender, damageEvent);
        }

        protected void DamagedAnimationStarted(object sender, Logic.Interfaces.DamageEventArgs e)
        {
            // Sender and event arguments are ignored; the trigger goes to every active direction
            // animator.
            SetAnimatorTrigger("Damaged");
        }

        protected override void Memento(object sender, Logic.Interfaces.DidMementoEventArgs e)
        {
            Logic.Board.Entities.Characters.Emeralda emeralda = Entity as Logic.Board.Entities.Characters.Emeralda;
            // The Skill child comes back only when a cut-in is needed and ignoreEffect is still
            // positive; base.Memento runs in every case.
            if (emeralda.NeedCutin())
            {
                if (0 < emeralda.ignoreEffect)
                {
                    GameObject skill = animators[Direction.Down].transform.FindChild("Skill").gameObject;
                    skill.SetActive(true);
                }
            }
            base.Memento(sender, e);
        }
    }
}
