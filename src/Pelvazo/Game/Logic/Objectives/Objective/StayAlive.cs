/*
 * Fails when the watched entity is destroyed. It starts Complete and Required, and
 * HandleBoardEntityCreated subscribes to Destroyed on each created entity of playerEntityType.
 * CheckComplete does nothing, so the objective neither completes nor fails by any other path.
 */
using System;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Objectives.Results;
using Pelvazo.Game.Logic.Objectives.ObjectiveTypes;

namespace Pelvazo.Game.Logic.Objectives.Objective {
	public class StayAlive : ObjectiveBase, IObjective, IObjectiveAlive {

		public StayAlive(EntityType entityType) {
			Name = "alive";
			Complete = true;
			Required = true;
			this.playerEntityType = entityType;
		}

		public override Result Data
		{
			get { return new Result(this.Name, Complete, Failed, null); }
		}

		public EntityType playerEntityType {
			get;
			set;
		}

		public void HandleBoardEntityCreated(object sender, BoardEntityCreatedArgs e) {
			if (e.Entity.Type != this.playerEntityType) return;
			EntityBase entity = e.Entity;
			if (entity == null) { throw new Exception("Stay Alive needs an entity");}
			RegisterEntity(entity);
		}

		private void RegisterEntity(EntityBase entity) {
			entity.Destroyed += OnDestroy;
		}

		private void DeregisterEntity(EntityBase entity) {
			entity.Destroyed -= OnDestroy;
		}

		private void OnDestroy(object sender, EventArgs args) {
			// Complete is left true here; only Failed and the ObjectiveFailed event report the
			// loss, passing on the destroy event's arguments.
			this.OnObjectiveFailed(args);
		}

		protected override void CheckComplete() {
		}
	}
}
