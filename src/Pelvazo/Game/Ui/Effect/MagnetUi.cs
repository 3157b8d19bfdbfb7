/*
 * Effect view that adds nothing of its own to EffectUi.
 */
using UnityEngine;
using SolnoTec;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Effects;
using Pelvazo.Game.Ui.Entity.Entities;

namespace Pelvazo.Game.Ui.Effect
{
	public class MagnetUi : EffectUi
	{
	}
}
