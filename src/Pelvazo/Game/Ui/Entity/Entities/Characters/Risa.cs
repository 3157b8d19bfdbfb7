/*
 * Shows the Risa character with three prefabs, reusing the left-facing one mirrored horizontally
 * for the right facing, and keeps only the current facing's renderers on the Entity sorting layer.
 * Awake also builds a Trail object with its own SpriteRenderer and hands it to a TrailUi together
 * with four directional sprites. Each rotation outside teleport forwards the new orientation to
 * the trail and locus pools when they are set, then updates the sorting layers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Ui.Effect;

namespace Pelvazo.Game.Ui.Entity.Entities.Characters
{
    public class Risa : CharacterBaseUi
    {
        [Tooltip("Risa prefab when she is going down")]
        public GameObject RisaFront;
        [Tooltip("Risa prefab when she is going up")]
        public GameObject RisaBack;
        [Tooltip("Risa prefab when she is going left")]
        public GameObject RisaLeft;
        [Tooltip("Sprite trail")]
        public GameObject Shadow;

        public Sprite spriteLeft;
        public Sprite spriteRight;
        public Sprite spriteBack;
        public Sprite spriteFront;
        
        public override void Awake()
        {
            base.Awake();

            Instantiate(RisaBack, Direction.Up);
            Instantiate(RisaFront, Direction.Down);
            Instantiate(RisaLeft, Direction.Left);
            var rightRisa = Instantiate(RisaLeft, Direction.Right);
            // A scale x of -1 mirrors the left-facing instance so it faces right.
            rightRisa.transform.localScale = new Vector3(-1, 1, 1);
            // Collected before the Trail object is created, so the trail's renderer is not in this
            // array.
            sprites = GetComponentsInChildren<SpriteRenderer>();

            var trail = new GameObject("Trail");
            trail.AddComponent<SpriteRenderer>();
            // Passing false keeps the trail's local position, rotation and scale relative to this
            // character rather than keeping its world values.
            trail.transform.SetParent(transform, false);
            trailPool = new TrailUi(trail, spriteLeft, spriteRight, spriteBack, spriteFront);
            // The TrailUi is built while the object is still active, and the object is deactivated
            // only afterwards.
            trail.SetActive(false); // because micro pool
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
            // Pools are rotated before the sorting layers change; a null pool is skipped.
            if (trailPool != null)
                trailPool.Rotate(characterBase.Orientation);
            if (locusPool != null)
                locusPool.Rotate(characterBase.Orientation);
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
                    // Example: with Orientation Up only Up renderers stay on Entity, and all
                    // others go to Default.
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
            return string.Format("[RisaUi]");
        }
    }
}
