/*
 * Numbers every kind of board entity, grouped by hundreds: playable characters from 1, enemies
 * from 100, keys and stars at 200, blocks and similar objects at 300, projectiles at 400.
 */
using System;

namespace Pelvazo.Game.Logic.Board.Entities
{
	[Serializable]
	public enum EntityType
	{
		None		= 0,

		// Dynamic Entity
			// Player
			Risa		= 1,
			Emeralda	= 2,
			Noa			= 3,
			Pierrot		= 4,
			Daniel		= 5,

			// Enemy
			Soldier		= 100,
			Thief		= 101,
			Wizard		= 102,

		// Stationary Entity
		Key				= 200,
		Star			= 201,
		MiniStar		= 202,
		Block			= 300,
		Treasure		= 301,
		Balloon			= 302,
		BlackBox		= 303,
		Egg				= 304,

		// Projectile Entity
		Luggage			= 400,
		Magnet			= 401,
		Shadow			= 402,
			Warp		= 404,
		RisaBlock		= 30000
	}
}
