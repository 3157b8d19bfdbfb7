/*
 * HUD kinds: one cut-in per playable character, numbered as in EntityType, plus LostStar.
 */
using System;

namespace Pelvazo.Game.Logic.Board.Huds
{
	[Serializable]
	public enum HudType
	{
		None			= 0,
		CutinRisa		= 1,
		CutinEmeralda	= 2,
		CutinNoa		= 3,
		CutinPierrot	= 4,
        CutinDaniel     = 5,

		LostStar		= 100
	}
}
