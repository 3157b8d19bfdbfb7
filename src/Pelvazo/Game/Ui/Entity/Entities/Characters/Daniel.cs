/*
 * Shows the Daniel character by instantiating one prefab per facing direction and keeping only the
 * renderers of the current facing on the Entity sorting layer, with the rest on Default. Start
 * applies the layers once, and OnRotate reapplies them when the logical character turns, except
 * during teleport. Animator calls reach every active direction animator, while the skill always
 * plays on the Down animator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pelvazo.Game.Logic.Board;

namespace Pelvazo.Game.Ui.Entity.Entities.Characters
{
    public class Daniel : CharacterBaseUi
    {
        [Tooltip("Daniel prefab when he is going down")]
        public GameObject DanielFront;
        [Tooltip("Daniel prefab when he is going up")]
        public GameObject DanielBack;
        [Tooltip("Daniel prefab when he is going left")]
        public GameObject DanielLeft;
        [Tooltip("Daniel prefab when he is going right")]
        public GameObject DanielRight;

        public override void Awake()
        {
            base.Awake();
            
            Instantiate(DanielBack, Direction.Up);
            Instantiate(DanielFront, Direction.Down);
            Instantiate(DanielLeft, Direction.Left);
            Instantiate(DanielRight, Direction.Right);
            // Collected only after all four Instantiate calls, so the array is read once the
            // direction instances exist.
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
            // While the character is teleporting the layers keep the previous facing; a later
            // rotation refreshes them.
            if (characterBase.IsTeleporting)
                return;
            UpdateCharacterPrefab();
        }

        private void UpdateCharacterPrefab()
        {
            var character = Entity as Logic.Board.Entities.Characters.CharacterBase;
            if (character == null)
                return;
            // Example: with Orientation Left, every Left renderer goes to Entity and all Up, Down
            // and Right renderers go to Default; a non-character entity leaves every layer
            // unchanged.
            foreach (KeyValuePair<Direction, SpriteRenderer[]> directionSprite in directionSprites)
            {
                foreach (SpriteRenderer spriteRenderer in directionSprite.Value)
                {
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
                // Inactive animators are skipped and keep their previous bool value.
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

        public override void SkillStarted(object sender, EventArgs args)
        {
            base.SkillStarted(sender, args);
            // The trigger goes only to the Down animator, whatever the current facing. That
            // animator's transform must hold a child named Skill, which is then switched on.
            animators[Direction.Down].SetTrigger("Skill");

            GameObject skill = animators[Direction.Down].transform.FindChild("Skill").gameObject;
            skill.SetActive(true);
        }

        public override string ToString()
        {
            return string.Format("[DanielUi]");
        }
    }
}
