/*
 * Counts Key entities collected on the board and completes once the count reaches the target and
 * every dependency is complete. HandleBoardEntityCreated subscribes to Collected on each
 * collectable and to Stolen on each stealable. Collects from anything but a Key are ignored, and a
 * stolen item of type Key lowers the count. Each change raises CollectedItem and ObjectiveUpdate
 * before completion is rechecked.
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
	public class KeysCollected : ObjectiveBase, IObjective, IObjectiveCollect {

		private int numKeysToCollect;
		private int numKeysCollected;

		public KeysCollected(int numOfKeys) {
			Name = "keys";
			Required = true;
			numKeysToCollect = numOfKeys;
			numKeysCollected = 0;
			// With a target of zero and no dependencies yet, 0 < 0 is false, so the objective is
			// complete as soon as it is built; nothing is subscribed yet, so that completion event
			// goes unheard.
			CheckComplete();
		}

		public event EventHandler<ObjectiveCollectEventArgs> CollectedItem;

		public override Result Data
		{
			get
			{
				Dictionary<string, int> data = new Dictionary<string, int>();
				data.Add("ToCollect", numKeysToCollect);
				data.Add("Collected", numKeysCollected);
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
				stealable.Stolen += OnUnCollected;
			}
		}

		private void RegisterCollectableEntity(ICollectable collectable) {
			collectable.Collected += OnCollected;
		}

		private void DeregisterCollectableEntity(ICollectable collectable) {
			collectable.Collected -= OnCollected;
		}

		private void OnCollected(object sender, EventArgs e) {
			Key key = sender as Key;
			if (key == null) { return; }
			numKeysCollected++;

			if (CollectedItem != null) { CollectedItem(this, new ObjectiveCollectEventArgs(key, numKeysCollected, numKeysToCollect)); }
			OnObjectiveUpdate(EventArgs.Empty);
			this.CheckComplete();
		}

		private void OnUnCollected(object sender, StolenEventArgs e) {
			if (e.ItemType != EntityType.Key) { return; }
			numKeysCollected--;
			if (CollectedItem != null) { CollectedItem(this, new ObjectiveCollectEventArgs(null, numKeysCollected, numKeysToCollect)); }
			// A steal clears Complete without raising failure; the next collect that brings the
			// count back to the target completes it again.
			this.Complete = false;
			OnObjectiveUpdate(EventArgs.Empty);
		}

		protected override void CheckComplete() {
			if (!AreDependentObjectivesComplete()) { return; }
			// The target reached or passed completes, so a spare key still reports completion to
			// the goal waiting on it.
			if (numKeysCollected < numKeysToCollect) { return; }
			this.OnObjectiveComplete(EventArgs.Empty);
		}
	}
}
