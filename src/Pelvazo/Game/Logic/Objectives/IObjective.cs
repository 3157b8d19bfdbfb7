/*
 * Contract for a level objective with a Name, Result data and required, complete and failed flags;
 * other objectives can be added as dependents and checked together.
 */
using System;

using Pelvazo.Game.Logic.Objectives.Results;

namespace Pelvazo.Game.Logic.Objectives
{
	public interface IObjective
	{
		event EventHandler ObjectiveCompleted;
		event EventHandler ObjectiveUpdate;
		event EventHandler ObjectiveFailed;

		string Name { get; }

		Result Data { get; }

		bool Required { get; }
		bool Complete { get; }
		bool Failed { get; }

		void AddDependentObjective(IObjective objective);
		bool AreDependentObjectivesComplete();
	}
}
