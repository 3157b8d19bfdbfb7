/*
 * Objective that learns of new board entities through an event handler and raises CollectedItem
 * with ObjectiveCollectEventArgs.
 */
using System;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;

namespace Pelvazo.Game.Logic.Objectives.ObjectiveTypes
{
	public interface IObjectiveCollect : IObjective
	{
		event EventHandler<ObjectiveCollectEventArgs> CollectedItem;

		void HandleBoardEntityCreated(System.Object sender, BoardEntityCreatedArgs args);
	}
}
