/*
 * Thief view with a single sprite set: Awake collects the child sprites for sorting, and Start
 * sorts them and raises the object by 21 world units.
 */
using DG.Tweening;
using UnityEngine;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities.Enemies;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Memento;
using Pelvazo.Game.Ui.TweenerUi;

namespace Pelvazo.Game.Ui.Entity.Entities.Enemies
{
	public class ThiefUi : EnemyBaseUi
	{
		public ThiefUi() { }

		public override void Awake()
		{
			base.Awake();
			sprites = GetComponentsInChildren<SpriteRenderer>();
		}

		public override void Start()
		{
			base.Start();
			SetLayer();

			var pos = transform.position;
			pos.y += 21;
			transform.position = pos;
		}
	}
}
