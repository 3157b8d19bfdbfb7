/*
 * Shadow view that adds only an empty constructor; all of its behaviour is inherited from
 * EntityUi.
 */
using DG.Tweening;
using UnityEngine;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities.Effectors;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Memento;
using Pelvazo.Game.Ui.TweenerUi;

namespace Pelvazo.Game.Ui.Entity.Entities.Effectors
{
	public class Shadow : EntityUi
	{
		public Shadow()
		{
		}
	}
}
