/*
 * Keeps a list of objectives, relays each one's update as a manager-level event and turns their
 * completion and failure reports into one overall outcome. Add subscribes the manager to an
 * objective's events and Remove unsubscribes it, so only objectives currently held can report.
 * Completion is judged over the whole list, while failure is judged from the single objective that
 * reported it.
 */
using System;
using System.Collections.Generic;
using Pelvazo.Game.Logic.Objectives.Results;

namespace Pelvazo.Game.Logic.Objectives
{
	public class ObjectivesManager
	{
		public event EventHandler<ObjectivesEventArgs> ObjectivesFailed;
		public event EventHandler<ObjectivesEventArgs> ObjectivesCompleted;
		public event EventHandler<ObjectiveEventArgs> ObjectiveAdded;
		public event EventHandler<ObjectiveEventArgs> ObjectiveUpdated;
		public event EventHandler<ObjectiveEventArgs> ObjectiveRemoved;

		private List<IObjective> objectives;

		public ObjectivesManager ()
		{
			objectives = new List<IObjective> ();
		}
	
		public void Add (IObjective objective)
		{
			// Duplicates are ignored, so an objective is held and subscribed at most once and
			// never reports twice for one event.
			if (objectives.Contains (objective)) {
				return;
			}
			objectives.Add (objective);
			RegisterEvents (objective);
			if (ObjectiveAdded != null) {
				ObjectiveAdded (this, new ObjectiveEventArgs (objective));
			}
		}

		public void Remove (IObjective objective)
		{
			// Removing an objective that was never added does nothing and raises no event.
			if (!objectives.Contains (objective)) {
				return;
			}
			objectives.Remove (objective);
			DeregisterEvents (objective);
			if (ObjectiveRemoved != null) {
				ObjectiveRemoved (this, new ObjectiveEventArgs (objective));
			}
		}

		private void RegisterEvents (IObjective objective)
		{
			objective.ObjectiveCompleted += ObjectiveCompleted;
			objective.ObjectiveUpdate += ObjectiveUpdate;
			objective.ObjectiveFailed += ObjectiveFailed;
		}

		private void DeregisterEvents (IObjective objective)
		{
			objective.ObjectiveCompleted -= ObjectiveCompleted;
			objective.ObjectiveUpdate -= ObjectiveUpdate;
			objective.ObjectiveFailed -= ObjectiveFailed;
		}

		private void ObjectiveUpdate (object sender, EventArgs e)
		{
			IObjective objective = sender as IObjective;
			if (objective == null) {
				return;
			}
			if (ObjectiveUpdated != null) {
				ObjectiveUpdated (this, new ObjectiveEventArgs (objective));
			}
		}

		private void ObjectiveCompleted (object sender, EventArgs e)
		{
			// Non-required objectives are ignored. When no required objective is left incomplete,
			// the outcome fires, and that includes an empty list. It fires again on every later
			// completion report.
			bool complete = true;
			foreach (IObjective objective in objectives) {
				if (objective.Required && !objective.Complete) {
					complete = false;
					break;
				}
			}
			if (complete && ObjectivesCompleted != null) {
				ObjectivesCompleted (this, new ObjectivesEventArgs (ResultType.Complete, objectives));
			}
		}

		private void ObjectiveFailed (object sender, EventArgs e)
		{
			IObjective source = sender as IObjective;
			if (source == null) {
				return;
			}
			if (source.Required && source.Failed && ObjectivesFailed != null) {
				// A required objective named "moves" that fails maps to NoMoreMove. Any other
				// failure forwards the objective's own ObjectivesEventArgs when it sent one, and
				// otherwise reports Died.
				if (source.Name == "moves") {
					ObjectivesFailed (this, new ObjectivesEventArgs (ResultType.NoMoreMove, objectives));
				} else {
					ObjectivesEventArgs objectiveEvent = e as ObjectivesEventArgs;
					if (objectiveEvent == null) {
						ObjectivesFailed (this, new ObjectivesEventArgs (ResultType.Died, objectives));
					} else {
						ObjectivesFailed (this, objectiveEvent);
					}
				}
			}
		}
	}
}
