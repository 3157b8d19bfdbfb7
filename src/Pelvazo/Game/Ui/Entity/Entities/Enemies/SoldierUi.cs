/*
 * Shows a soldier enemy as four child objects, one per facing, built from the four prefabs in
 * Awake. Each child's animator and sprites are stored by direction. On start and on each rotation,
 * the sprites of the child that matches the entity's orientation move to the Entity sorting layer
 * and all the others move to Default. Animator flags are set on every active animator at once, so
 * the children stay in step.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities.Enemies;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Memento;
using Pelvazo.Game.Ui.TweenerUi;

namespace Pelvazo.Game.Ui.Entity.Entities.Enemies
{
	public class SoldierUi : EnemyBaseUi
	{
		[Tooltip("Soldier prefab when he is going down")]
		public GameObject SoldierFront;
		[Tooltip("Soldier prefab when he is going up")]
		public GameObject SoldierBack;
		[Tooltip("Soldier prefab when he is going left")]
		public GameObject SoldierLeft;
		[Tooltip("Soldier prefab when he is going right")]
		public GameObject SoldierRight;
		public Dictionary<Direction, Animator> animators;
		public Dictionary<Direction, SpriteRenderer[]> directionSprites;

		public override void Awake()
		{
			base.Awake();
			animators = new Dictionary<Direction, Animator>();
			directionSprites = new Dictionary<Direction, SpriteRenderer[]>();
			Instantiate(SoldierBack, Direction.Up);
			Instantiate(SoldierFront, Direction.Down);
			Instantiate(SoldierLeft, Direction.Left);
			Instantiate(SoldierRight, Direction.Right);
			// The sprites are collected after the children exist, so SetLayer sorts theirs too.
			sprites = GetComponentsInChildren<SpriteRenderer>();
		}

		public override void Start()
		{
			base.Start();
			SetLayer();
			// The layer is set first and then the facing; both depend on the children made in
			// Awake.
			UpdatePrefab();
		}

		private GameObject Instantiate(GameObject prefab, Direction direction)
		{
			GameObject child = UnityEngine.Object.Instantiate(prefab);
			child.name = direction.ToString();
			child.transform.SetParent(this.transform, false);
			// Each direction is added once here; adding the same direction twice would throw.
			animators.Add(direction, child.GetComponentInChildren<Animator>());
			directionSprites.Add(direction, child.GetComponentsInChildren<SpriteRenderer>());
			return child;
		}

		protected override void OnRotate(object sender, EventArgs e)
		{
			UpdatePrefab();
		}

		private void UpdatePrefab()
		{
			var enemy = Entity as EnemyBase;
			if (enemy == null)
				return;
			foreach (var directionSprite in directionSprites)
			{
				foreach (var sprite in directionSprite.Value)
				{
					// Only the sprites of the facing child get the Entity layer; every other
					// direction's sprites go to Default.
					if (directionSprite.Key == enemy.Orientation)
						sprite.sortingLayerName = "Entity";
					else
						sprite.sortingLayerName = "Default";
				}
			}
		}

		protected override void SetAnimatorState(string state, bool value)
		{
			foreach (var animator in animators.Values)
			{
				// Animators on inactive or disabled objects are skipped.
				if (!animator.isActiveAndEnabled)
					continue;
				animator.SetBool(state, value);
			}
		}

		public override string ToString()
		{
			return string.Format("[SoldierUi]");
		}
	}
}
