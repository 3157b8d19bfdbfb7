/*
 * Contract for something that spawns an entity of a given EntityType and raises SpawnedEntity.
 */
using System;

using UnityEngine;
using Pelvazo.Game.Logic.Board.Entities;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface ISpawnEntities
	{
		event EventHandler<SpawnEntityEventArgs> SpawnedEntity;

		void SpawnEntity(EntityType type);
	}
}
