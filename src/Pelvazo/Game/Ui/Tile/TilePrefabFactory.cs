using System.Collections.Generic;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Ui.Tile
{
	public class TilePrefabFactory : MonoBehaviour
	{
		/// <summary>
		/// Order matters: lookups return the first entry matching type and variation.
		/// </summary>
		private List<TilePrefab> prefabs;

		private void Awake()
		{
			prefabs = new List<TilePrefab>();
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/default", "Normal", TileType.Normal));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/default", "Start", TileType.Start));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/default", "Breakable", TileType.Breakable));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/default", "Stone", TileType.Stone));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/default", "Pitfall", TileType.Pitfall));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/default", "Arrow", TileType.Arrow));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/default", "Spring", TileType.Spring));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/default", "Tunnel", TileType.Tunnel));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/default", "MovingTunnel", TileType.MovingTunnel));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/default", "Stairs", TileType.Stairs));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/default", "Goal", TileType.Goal));
			// The Witch goal shares TileType.Goal and is told apart only by its variation.
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/default", "GoalWitch", TileType.Goal, "Witch"));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/default", "Switch", TileType.Switch));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/default", "Wall", TileType.Wall));

			// The snowy set has no Stairs entry, so snowy Stairs fall back to the default one.
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/snowy", "Normal", TileType.Normal, "snowy"));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/snowy", "Start", TileType.Start, "snowy"));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/snowy", "Breakable", TileType.Breakable, "snowy"));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/snowy", "Stone", TileType.Stone, "snowy"));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/snowy", "Pitfall", TileType.Pitfall, "snowy"));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/snowy", "Arrow", TileType.Arrow, "snowy"));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/snowy", "Spring", TileType.Spring, "snowy"));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/snowy", "Tunnel", TileType.Tunnel, "snowy"));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/snowy", "MovingTunnel", TileType.MovingTunnel, "snowy"));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/snowy", "Goal", TileType.Goal, "snowy"));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/snowy", "Switch", TileType.Switch, "snowy"));
			prefabs.Add(new TilePrefab("assets/game/prefab/tiles/snowy", "Wall", TileType.Wall, "snowy"));
		}

		/// <summary>
		/// Returns a new instance, or null when the prefab was not preloaded or no entry matches.
		/// </summary>
		public GameObject CreateTilePrefab(TileType tileType, string variation = "default")
		{
			foreach (var prefab in prefabs) {
				if (prefab.IsEqual(tileType, variation)) {
					if (prefab.Prefab == null) {
						Debug.LogError("This prefab is not preloaded " + prefab);
						return null;
					}
					return Instantiate(prefab.Prefab) as GameObject;
				}
			}
			// An unknown variation falls back to the default entry of the same type.
			Debug.LogWarning("TODO: Remove this warning, if it ever happens game is broken! Unable to instantiate Tile Prefab: " + tileType + ", " + variation);
			foreach (var prefab in prefabs) {
				if (prefab.IsEqual(tileType, "default")) {
					if (prefab.Prefab == null) {
						Debug.LogError("This default prefab is not preloaded " + prefab);
						return null;
					}
					return Instantiate(prefab.Prefab) as GameObject;
				}
			}
			return null;
		}

		/// <summary>
		/// Groups asset names by pack, e.g. a snowy Normal and a default Goal give two packs with
		/// one name each.
		/// </summary>
		public Dictionary<string, List<string>> GetAssetNames(List<KeyValuePair<TileType, string>> tiles)
		{
			var result = new Dictionary<string, List<string>>();

			foreach (var tile in tiles) {
				var exists = false;
				foreach (var prefab in prefabs) {
					if (prefab.IsEqual(tile.Key, tile.Value)) {
						if (!result.ContainsKey(prefab.AssetPack)) result.Add(prefab.AssetPack, new List<string>());
						exists = true;
						// Duplicate requests add the same name again; the lists are not
						// deduplicated.
						result[prefab.AssetPack].Add(prefab.AssetName);
						break;
					}
				}
				// Types with no entry for the variation fall back to the default pack, matching
				// CreateTilePrefab.
				if (!exists) {
					Debug.LogWarning("Fallback: this Tile Prefab can't be found: " + tile.Key + ", " + tile.Value);
					foreach (var prefab in prefabs) {
						if (prefab.IsEqual(tile.Key, "default")) {
							if (!result.ContainsKey(prefab.AssetPack)) result.Add(prefab.AssetPack, new List<string>());
							result[prefab.AssetPack].Add(prefab.AssetName);
							break;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Matching is by asset name within the pack loaded, so a snowy "Normal" fills only the
		/// snowy Normal entry.
		/// </summary>
		public void PopulatePrefabs(Dictionary<string, GameObject> loadedPrefabs, string assetPack)
		{
			Debug.Log("Tile Prefabs, Loaded only " + loadedPrefabs.Count + " / " + prefabs.Count);
			foreach (var iter in loadedPrefabs) {
				foreach (var prefab in prefabs) {
					if (prefab.AssetName == iter.Key && prefab.AssetPack == assetPack) {
						prefab.Prefab = iter.Value;
					}	
				}
			}
		}
	}
}
