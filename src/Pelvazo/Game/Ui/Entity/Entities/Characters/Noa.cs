/*
 * Shows the Noa character with one prefab per facing direction. The current facing's renderers
 * stay on the Entity sorting layer and the rest on Default, and this is reapplied on each rotation
 * outside teleport. Animator states and triggers go to every active direction animator, and the
 * skill start triggers only the Down animator. During a jump that needs a cut-in and crosses a
 * pitfall onto a tile that is not a pitfall, the SkillJump child of the Down animator is shown.
 * Jumped hides it again before the base handling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities.Characters;
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Ui.Entity.Entities.Characters
{
    public class Noa : CharacterBaseUi
    {
        [Tooltip("Noa prefab when he is going down")]
        public GameObject NoaFront;
        [Tooltip("Noa prefab when he is going up")]
        public GameObject NoaBack;
        [Tooltip("Noa prefab when he is going left")]
        public GameObject NoaLeft;
        [Tooltip("Noa prefab when he is going right")]
        public GameObject NoaRight;

        public override void Awake()
        {
            base.Awake();

            Instantiate(NoaBack, Direction.Up);
            Instantiate(NoaFront, Direction.Down);
            Instantiate(NoaLeft, Direction.Left);
            Instantiate(NoaRight, Direction.Right);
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
            // While teleporting the layers keep the old facing until a later rotation.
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
                    // Example: Orientation Right leaves Right renderers on Entity and moves every
                    // other direction's renderers to Default.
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
                // Inactive animators are skipped and keep their previous bool values.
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
            return string.Format("[NoaUi]");
        }

        public override void SkillStarted(object sender, EventArgs args)
        {
            base.SkillStarted(sender, args);
            // Unlike Daniel and Emeralda, no skill child object is switched on here; only the
            // trigger is set.
            animators[Direction.Down].SetTrigger("Skill");
        }

        protected override void Jump(object sender, Logic.Interfaces.JumpEventArgs e)
        {
            Logic.Board.Entities.Characters.Noa noa = Entity as Logic.Board.Entities.Characters.Noa;
            
            if (noa.NeedCutin())
            {
                // Example: jumping over a Pitfall onto a non-pitfall tile shows SkillJump; landing
                // on a Pitfall, or jumping over any other tile, shows nothing.
                if (e.JumpOverTile.Type == TileType.Pitfall && e.Tile.Type != TileType.Pitfall)
                {
                    GameObject skill = animators[Direction.Down].transform.FindChild("SkillJump").gameObject;
                    skill.SetActive(true);
                }
            }
            base.Jump(sender, e);
        }

        protected override void Jumped(object sender, EventArgs e)
        {
            // Hidden on every landing, even when Jump never showed it, so SkillJump must exist as
            // a child of the Down animator for every jump.
            GameObject skill = animators[Direction.Down].transform.FindChild("SkillJump").gameObject;
            skill.SetActive(false);
            base.Jumped(sender, e);
        }
    }
}
