/*
 * Completes when a watched entity finishes a move onto the board's goal tile, once every objective
 * it depends on is complete. HandleBoardTileCreated remembers the goal tile.
 * HandleBoardEntityCreated subscribes to TileChangeFinished on the matching entity. Each finished
 * move stores its destination in lastTile and calls CheckComplete. A dependency that completes
 * later also reaches CheckComplete through the base class, so an entity already standing on the
 * goal completes as soon as the keys are in.
 */
using System;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Objectives.Results;
using Pelvazo.Game.Logic.Objectives.ObjectiveTypes;

namespace Pelvazo.Game.Logic.Objectives.Objective {

	public class GoalReached : ObjectiveBase, IObjective, IObjectiveDestination {

		private Goal goalTile = null;
		private TileBase lastTile = null;
		private IFeel feel;
		private IRotatable rotatable;

		public GoalReached(EntityType entityType) {
			Name = "goal";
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

		public EntityType targetEntityType
		{
			// When the goal tile's GoalTarget is "Witch", the Soldier entity must reach it;
			// otherwise the player type must. With no goal tile seen yet, the player type is used,
			// so the order in which tiles and entities are created decides which entity is
			// watched.
			get { return goalTile == null || goalTile.GoalTarget != "Witch" ? playerEntityType : EntityType.Soldier; }
		}

		public void HandleBoardEntityCreated(object sender, BoardEntityCreatedArgs e) {
			if (e.Entity.Type != this.targetEntityType) return;
			IMovable movable = e.Entity as IMovable;
			if (movable == null) { throw new Exception("Goal reached needs a movable entity"); }
			RegisterMoveableEntity(movable);

			feel = e.Entity as IFeel;
			rotatable = e.Entity as IRotatable;
			if (rotatable == null) { throw new Exception("Goal reached needs a IRotatable entity"); }
		}

		public void HandleBoardTileCreated(object sender, TileCreatedArgs e) {
			Goal goal = e.Tile as Goal;
			if (goal != null) {
				this.goalTile = goal;
			}
		}

		private void RegisterMoveableEntity(IMovable movable) {
			movable.TileChangeFinished += OnFinishChangeTile;
		}

		private void DeregisterMoveableEntity(IMovable movable) {
			movable.TileChangeFinished -= OnFinishChangeTile;
		}

		private void OnFinishChangeTile(object sender, TileChangedEventArgs e) {
			IMemento memento = sender as IMemento;
			// Moves from a sender whose IsMemento is set are ignored and leave lastTile unchanged.
			if (memento != null && memento.IsMemento) return;

			lastTile = e.TileTo as TileBase;
			CheckComplete();
		}

		protected override void CheckComplete() {
			if (!AreDependentObjectivesComplete()) { return; }
			if (object.ReferenceEquals(goalTile, lastTile) == false) { return; }
			if (rotatable != null) {
				rotatable.Rotate(Direction.Down);
			}

			if (feel != null) {
				feel.Feel(Feel.Happy);
			}
			this.OnObjectiveComplete(EventArgs.Empty);
		}

	}

}
