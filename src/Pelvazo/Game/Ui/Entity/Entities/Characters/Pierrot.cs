/*
 * Shows the Pierrot character with one prefab per facing direction and keeps only the renderers of
 * the current facing on the Entity sorting layer, with the others on Default. Start sets the layer
 * and applies this once, and OnRotate reapplies it whenever the logical character turns unless it
 * is teleporting. Animator states and triggers reach every active direction animator, while the
 * skill trigger is sent only to the Down animator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pelvazo.Game.Logic.Board;

namespace Pelvazo.Game.Ui.Entity.Entities.Characters
{
    public class Pierrot : CharacterBaseUi
    {
        [Tooltip("Pierrot prefab when she is going down")]
        public GameObject PierrotFront;
        [Tooltip("Pierrot prefab when she is going up")]
        public GameObject PierrotBack;
        [Tooltip("Pierrot prefab when she is going left")]
        public GameObject PierrotLeft;
        [Tooltip("Pierrot prefab when she is going right")]
        public GameObject PierrotRight;

        public override void Awake()
        {
            base.Awake();

            Instantiate(PierrotBack, Direction.Up);
            Instantiate(PierrotFront, Direction.Down);
            Instantiate(PierrotLeft, Direction.Left);
            Instantiate(PierrotRight, Direction.Right);
            // Read after the four direction instances are created.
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
            // Teleport rotations are ignored, so the visible facing stays as it was until a later
            // rotation.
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
                    // Example: Orientation Down keeps Down renderers on Entity and puts Up, Left
                    // and Right renderers on Default.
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
                // An animator on an inactive or disabled object is skipped and keeps its old bool
                // value.
                if (!animator.isActiveAndEnabled)
                    continue;
                animator.SetBool(state, value);
            }
        }

        protected override void SetAnimatorTrigger(string name)
        {
            foreach (var animator in animators.Values)
            {
                // Skipped animators do not receive the trigger at all.
                if (!animator.isActiveAndEnabled)
                    continue;
                animator.SetTrigger(name);
            }
        }

        public override string ToString()
        {
            return string.Format("[PierrotUi]");
        }

        public override void SkillStarted(object sender, EventArgs args)
        {
            base.SkillStarted(sender, args);
            // The Down animator receives the trigger regardless of facing.
            animators[Direction.Down].SetTrigger("Skill");
        }

        public override void GameStarted(object sender, EventArgs args)
        {
            base.GameStarted(sender, args);
        }
    }
}
