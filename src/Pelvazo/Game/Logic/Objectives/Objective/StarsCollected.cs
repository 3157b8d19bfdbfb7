/*
 * Counts Star entities collected on the board and completes once the count reaches the target and
 * every dependency is complete. HandleBoardEntityCreated subscribes to Collected on each
 * collectable and to Stolen on each stealable. Collects from non-Star senders and steals of other
 * item types are ignored. Every count change raises CollectedItem with the new totals and
 * ObjectiveUpdate, then rechecks completion. Unlike KeysCollected, it is not Required.
 */
using System;
using System.Collections.Generic;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Entities.Collectables;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Objectives.Results;
using Pelvazo.Game.Logic.Objectives.ObjectiveTypes;

namespace Pelvazo.Game.Logic.Objectives.Objective {
	public class StarsCollected : ObjectiveBase, IObjective, IObjectiveCollect {

		private int numStarsToCollect;
		private int numStarsCollected;

		public StarsCollected(int numbOfStars) {
			Name = "stars";
			numStarsToCollect = numbOfStars;
			numStarsCollected = 0;
		}

		public event EventHandler<ObjectiveCollectEventArgs> CollectedItem;

		public override Result Data
		{
			get
			{
				Dictionary<string, int> data = new Dictionary<string, int>();
				data.Add("ToCollect", numStarsToCollect);
				data.Add("Collected", numStarsCollected);
				return new Result(this.Name, Complete, Failed, data);
			}
		}

		public void HandleBoardEntityCreated(object sender, BoardEntityCreatedArgs args) {
			var collectable = args.Entity as ICollectable;
			if (collectable != null) {
				RegisterCollectableEntity(collectable);
			}

			var stealable = args.Entity as IStealable;
			if (stealable != null) {
				RegisterStealableEntity(stealable);
			}
		}

		/// <summary>
		/// Subscribing the same stealable twice makes each of its steals subtract twice.
		/// </summary>
		public void RegisterStealableEntity(IStealable stealable) {
			stealable.Stolen += OnStealed;
		}

		public void DeregisterStealableEntity(IStealable stealable) {
			stealable.Stolen -= OnStealed;
		}

		public void RegisterCollectableEntity(ICollectable collectable) {
			collectable.Collected += OnCollected;
		}

		public void DeregisterCollectableEntity(ICollectable collectable) {
			collectable.Collected -= OnCollected;
		}

		private void OnStealed(object sender, StolenEventArgs e) {
			if (e.ItemType != EntityType.Star) { return; }
			// A steal passes a null entity to CollectedItem. With a target of 3 and 4 collected,
			// one steal leaves 3, Complete is kept, and CheckComplete raises ObjectiveCompleted
			// again.
			numStarsCollected--;
			if (CollectedItem != null) { CollectedItem(this, new ObjectiveCollectEventArgs(null, numStarsCollected, numStarsToCollect)); }
			OnObjectiveUpdate(EventArgs.Empty);
			// Complete is cleared when the count falls below the target; reaching it again raises
			// completion again.
			if (numStarsCollected < numStarsToCollect) { this.Complete = false; }
			this.CheckComplete();
		}

		private void OnCollected(object sender, EventArgs e) {
			Star star = sender as Star;
			if (star == null) { return; }
			// The count can pass the target: 4 of 3 still completes, and each further collect
			// raises completion again.
			numStarsCollected++;
			if (CollectedItem != null) { CollectedItem(this, new ObjectiveCollectEventArgs(star, numStarsCollected, numStarsToCollect)); }
			OnObjectiveUpdate(EventArgs.Empty);
			this.CheckComplete();
		}

		protected override void CheckComplete() {
			if (!AreDependentObjectivesComplete()) { return; }
			// The target reached or passed completes, so stars collected while a dependent was
			// incomplete still count.
			if (numStarsCollected < numStarsToCollect) { return; }
			this.OnObjectiveComplete(EventArgs.Empty);
		}
	}
}
