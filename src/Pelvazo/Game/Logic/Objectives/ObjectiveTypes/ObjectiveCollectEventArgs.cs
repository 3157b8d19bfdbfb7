/*
 * Event arguments for a change in a collect count: the collected entity, or null when the change
 * came from a steal, plus the new count and the target.
 */
using System;

using Pelvazo.Game.Logic.Board.Entities;

namespace Pelvazo.Game.Logic.Objectives.ObjectiveTypes {
	public class ObjectiveCollectEventArgs : EventArgs {

		public ObjectiveCollectEventArgs(EntityBase entity, int collected, int required) {
			CollectedEntity = entity;
			TotalNumberCollected = collected;
			TotalRequired = required;
		}

		public EntityBase CollectedEntity { get; private set; }

		public int TotalNumberCollected { get; private set; }

		public int TotalRequired { get; private set; }
	}
}
