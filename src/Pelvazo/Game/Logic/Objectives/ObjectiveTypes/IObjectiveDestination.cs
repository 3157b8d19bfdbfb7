/*
 * Objective that handles both the entity-created and the tile-created board events, each through a
 * sender-and-args handler that can be subscribed directly.
 */
using System;
using UnityEngine;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Logic.Objectives.ObjectiveTypes
{
	public interface IObjectiveDestination : IObjective
	{
		void HandleBoardEntityCreated(System.Object sender, BoardEntityCreatedArgs args);
		void HandleBoardTileCreated(System.Object sender, TileCreatedArgs args);
	}
}
