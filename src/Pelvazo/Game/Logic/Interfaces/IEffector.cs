/*
 * Contract for an effect source that uses a PathSolver, keeps the list of tiles it affects, and
 * raises Effected with EffectedEventArgs.
 */
using System;
using System.Collections.Generic;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Board.Effects;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface IEffector
	{
		event EventHandler<EffectedEventArgs> Effected;

		PathSolver PathSolver { get; set; }
		List<TileBase> TilesEffected { get; }

		void Effect();
	}
}
