/*
 * Event arguments bundling a result type, a variation name and the results read from each
 * objective's Data once at construction, in the order the objectives were given.
 */
using System;
using System.Collections.Generic;

using Pelvazo.Game.Logic.Objectives.Results;

namespace Pelvazo.Game.Logic.Objectives {
	public class ObjectivesEventArgs : EventArgs {
		public ObjectivesEventArgs(ResultType type, List<IObjective> objectives, string variation = "default") {
			Type = type;
			Variation = variation;
			Objectives = new List<Result>();
			foreach (IObjective objective in objectives) {
				Objectives.Add(objective.Data);
			}
		}

		public ResultType Type { get; private set; }
		public string Variation { get; private set; }
		public List<Result> Objectives { get; private set; }

		/// <summary>
		/// Returns the first result whose Name matches, or null when none does; names such as
		/// "keys" or "moves" are set by the objectives themselves.
		/// </summary>
		public Result GetObjectiveByName(string name) {
			foreach (Result objResult in Objectives) {
				if (objResult.Name == name) {
					return objResult;
				}
			}
			return null;
		}

		public override string ToString() {
			return string.Format("[ObjectivesEventArgs: Type={0}, Objectives={1}]", Type, Objectives);
		}

	}
}
