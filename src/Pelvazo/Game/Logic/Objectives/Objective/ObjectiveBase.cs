/*
 * Shared base for objectives. It holds Name, Required, Complete and Failed, raises the three
 * objective events, and tracks which dependency objectives are complete. A subclass implements
 * CheckComplete and calls OnObjectiveComplete, OnObjectiveFailed or OnObjectiveUpdate. The base
 * calls CheckComplete again whenever a dependency completes.
 */
using System;
using System.Collections.Generic;

using Pelvazo.Game.Logic.Objectives.Results;

namespace Pelvazo.Game.Logic.Objectives.Objective {
	public abstract class ObjectiveBase : IObjective {

		private bool required;
		/// <summary>
		/// Maps each dependency to whether it is currently complete; an empty map counts as all
		/// complete.
		/// </summary>
		protected Dictionary<IObjective, bool> completeDependents;

		public ObjectiveBase() {
			this.completeDependents = new Dictionary<IObjective, bool>();
		}

		public event EventHandler ObjectiveCompleted;

		public event EventHandler ObjectiveFailed;

		public event EventHandler ObjectiveUpdate;

		public string Name { get; protected set; }

		public bool Required
		{
			get{ return this.required;}
			protected set{this.required = value;}
		}

		public bool Complete { get; set; }

		public bool Failed { get; set; }

		public abstract Result Data {get;}

		public virtual void AddDependentObjective(IObjective objective) {
			if (completeDependents.ContainsKey(objective)) { return; }
			// The entry starts from the dependency's Complete at the time it is added; duplicates
			// return early, so the handlers are attached only once.
			completeDependents.Add(objective, objective.Complete);
			objective.ObjectiveCompleted += DependentComplete;
			objective.ObjectiveUpdate += IndependentComplete;
		}

		public virtual bool AreDependentObjectivesComplete() {
			foreach (bool complete in completeDependents.Values) {
				if (!complete) { return false; }
			}
			return true;
		}

		private void DependentComplete(object sender, EventArgs e) {
			IObjective objective = sender as IObjective;
			if (objective == null) { return; }
			if (completeDependents.ContainsKey(objective)) {
				completeDependents[objective] = true;
			}
			this.CheckComplete();
		}

		protected void IndependentComplete(object sender, EventArgs e) {
			IObjective objective = sender as IObjective;
			if (objective == null) { return; }
			if (completeDependents.ContainsKey(objective)) {
				// Any update from a dependency marks it incomplete without rechecking. A
				// dependency that raises ObjectiveUpdate and then ObjectiveCompleted, as the
				// collect objectives do, ends up marked complete again.
				completeDependents[objective] = false;
			}
		}

		protected abstract void CheckComplete();

		protected virtual void OnObjectiveComplete(EventArgs e) {
			Complete = true;
			if (ObjectiveCompleted != null) { this.ObjectiveCompleted(this, e); }
		}

		protected virtual void OnObjectiveFailed(EventArgs e) {
			Failed = true;
			if (ObjectiveFailed != null) { this.ObjectiveFailed(this, e); }
		}

		protected virtual void OnObjectiveUpdate(EventArgs e) {
			if (ObjectiveUpdate != null) { this.ObjectiveUpdate(this, e); }
		}
	}
}
