/*
 * Contract for spawning a tile of a given TileType, raising SpawnedTile.
 */
using System;

using UnityEngine;
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Logic.Interfaces
{
	public interface ISpawnTiles
	{
		event EventHandler<SpawnTileEventArgs> SpawnedTile;

		void SpawnTile(TileType type);
	}
}
