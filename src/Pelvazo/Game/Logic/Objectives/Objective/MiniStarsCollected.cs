/*
 * Counts MiniStar entities collected on the board and reports the count through CollectedItem,
 * ObjectiveUpdate and Data. HandleBoardEntityCreated subscribes to every collectable, and collects
 * from anything that is not a MiniStar are ignored. It is not Required and its CheckComplete does
 * nothing, so it never raises completion or failure on its own; Complete stays false unless set
 * from outside.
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
	public class MiniStarsCollected : ObjectiveBase, IObjective, IObjectiveCollect {

		private int numStarsToCollect;
		private int numStarsCollected;

		public MiniStarsCollected(int numbOfStars) {
			Name = "ministars";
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
		}

		/// <summary>
		/// Subscribing the same collectable twice makes each of its collects count twice, since the
		/// handler is added once per call.
		/// </summary>
		public void RegisterCollectableEntity(ICollectable collectable) {
			collectable.Collected += OnCollected;
		}

		public void DeregisterCollectableEntity(ICollectable collectable) {
			collectable.Collected -= OnCollected;
		}

		private void OnCollected(object sender, EventArgs e) {
			MiniStar ministar = sender as MiniStar;
			if (ministar == null) { return; }
			numStarsCollected++;
			if (CollectedItem != null) { CollectedItem(this, new ObjectiveCollectEventArgs(ministar, numStarsCollected, numStarsToCollect)); }
			OnObjectiveUpdate(EventArgs.Empty);
			this.CheckComplete();
		}

		protected override void CheckComplete() {
		}
	}
}
