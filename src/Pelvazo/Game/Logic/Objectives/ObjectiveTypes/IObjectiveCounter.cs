/*
 * Objective fed by the board's entity-created event through a standard sender-and-args handler.
 */
using System;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Board.Entities;

namespace Pelvazo.Game.Logic.Objectives.ObjectiveTypes
{
	public interface IObjectiveCounter : IObjective
	{
		void HandleBoardEntityCreated(System.Object sender, BoardEntityCreatedArgs args);
	}
}
