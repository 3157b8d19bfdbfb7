/*
 * Builds objectives by kind: collect objectives for Key, Star and MiniStar, a goal objective for
 * the Goal tile, a move counter for the "move" counter type, and a stay-alive objective. Any other
 * type throws an Exception naming it.
 */
using System;

using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Controllers;
using Pelvazo.Game.Logic.Objectives.Objective;

namespace Pelvazo.Game.Logic.Objectives {
	public static class ObjectivesFactory {

		public static IObjective CreateCollectObjective(EntityType type, int number) {
			switch (type) {
			case EntityType.Key:
				return new KeysCollected(number);
			case EntityType.Star:
				return new StarsCollected(number);
			case EntityType.MiniStar:
				return new MiniStarsCollected(number);
			default:
				throw new Exception("No objective for entity type: " + type);
			}
		}

		public static IObjective CreateDestinationObjective(EntityType entityType, TileType type) {
			switch (type) {
			case TileType.Goal:
				return new GoalReached(entityType);
			default:
				throw new Exception("No objective for tile type: " + type);
			}
		}

		/// <summary>
		/// The controller manager is handed to MoveCounter, which subscribes to its ActionFinished
		/// at construction.
		/// </summary>
		public static IObjective CreateCounterObjective(string type, IControllerManager controller, int number) {
			switch (type) {
			case "move":
				return new MoveCounter(controller, number);
			default:
				throw new Exception("No objective for counter type: " + type);
			}
		}

		public static IObjective CreateAliveObjective(EntityType entityType) {
			return new StayAlive(entityType);
		}
	}
}
