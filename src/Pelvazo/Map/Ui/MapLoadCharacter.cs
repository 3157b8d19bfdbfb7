/*
 * Loads a map character prefab from an asset bundle by character ID and returns it through a
 * callback. Before the callback runs, a default entity standing on a normal tile is attached, so
 * the character UI has game data to show. The callback gets null if the loader reports an error.
 */
using System;
using UnityEngine;
using SolnoTec;
using SolnoTec.AssetBundles.Client;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Ui.Entity.Entities.Characters;
using Pelvazo.Version;

namespace Pelvazo.Map.Ui
{
	public static class MapLoadCharacter
	{
		public static void LoadCharacter(int characterId, Action<CharacterBaseUi> callback)
		{
			string characterName = CharacterName(characterId);

			AssetLoader loader = SingletonComponent<AssetLoader>.Instance;
			loader.Initialize(VersionNumber.Version);
			// The bundle path is the lowercased name under the character prefab folder, and the
			// unchanged name is the asset name.
			loader.AddAsset<GameObject>("assets/game/prefab/character/" + characterName.ToLower(), characterName, true, (obj) =>
			{
				CharacterBaseUi character = obj.GetComponent<CharacterBaseUi>();
				// The name must match an EntityType member, or Enum.Parse throws.
				EntityType entityType = (EntityType)Enum.Parse(typeof(EntityType), characterName);
				EntityBase entity = EntityFactory.CreateEntity(entityType, "default", null);
				entity.Tile = TileFactory.CreateTile(TileType.Normal, "default", null);
				character.Entity = entity;
				callback(character);
			});
			loader.OnError += (string error, string name) =>
			{
				Debug.Log("asset loader error = " + error + ", name = " + name);
				callback(null);
            };
			loader.Load();
		}

		private static string CharacterName(int characterId)
		{
			// IDs 1 to 5 map to fixed names; any other ID, such as 0 or 6, falls back to the same
			// name as ID 1.
			switch (characterId)
			{
				case 1:
					return "Risa";
				case 2:
					return "Noa";
				case 3:
					return "Pierrot";
				case 4:
					return "Emeralda";
				case 5:
					return "Daniel";
				default:
					return "Risa";
			}
		}
	}
}
