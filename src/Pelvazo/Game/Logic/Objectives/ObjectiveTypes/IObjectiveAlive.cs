/*
 * Objective that learns of board entity creation through a sender-and-args handler.
 */
using System;

using Pelvazo.Game.Logic.Board;

using UnityEngine;

namespace Pelvazo.Game.Logic.Objectives.ObjectiveTypes
{
	public interface IObjectiveAlive : IObjective
	{
		void HandleBoardEntityCreated(System.Object sender, BoardEntityCreatedArgs args);
	}
}
