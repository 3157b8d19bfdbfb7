/*
 * Event arguments carrying the one objective an event concerns, fixed at construction.
 */
using System;

namespace Pelvazo.Game.Logic.Objectives {
	public class ObjectiveEventArgs : EventArgs {
		public ObjectiveEventArgs(IObjective objective) {
			Objective = objective;
		}

		public IObjective Objective { get; private set; }
	}
}
