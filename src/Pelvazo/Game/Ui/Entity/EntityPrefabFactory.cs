/*
 * Maps each board entity type and variation to the asset pack and asset name of its prefab, and
 * turns those into live game objects. init fills the table and must run before any other method;
 * GetAssetNames then tells a loader which assets to fetch, grouped by pack; PopulatePrefabs
 * attaches the loaded objects by asset name; and CreateEntityPrefab clones the attached prefab for
 * a requested type. Lookups that find no matching variation fall back to the type's "default"
 * entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Entities;

namespace Pelvazo.Game.Ui.Entity
{

	/// <summary>
	/// One table entry: where a prefab lives and which type and variation it serves. Prefab stays
	/// null until PopulatePrefabs assigns it.
	/// </summary>
	public class EntityPrefab {

		public EntityPrefab(string assetPack, string assetName, EntityType type, string variation = "default")
		{
			AssetPack = assetPack;
			AssetName = assetName;
			EntityType = type;
			Variation = variation;
		}

		public string AssetPack {
			get;
			private set;
		}

		public string AssetName {
			get;
			private set;
		}

		public EntityType EntityType {
			get;
			private set;
		}

		public string Variation {
			get;
			private set;
		}

		public GameObject Prefab {
			get;
			set;
		}

		/// <summary>
		/// Type must match exactly while variation is compared case-insensitively, with null or
		/// empty meaning "default"; for example (Soldier, "witch") matches the Witch entry and
		/// (Key, null) matches Key.
		/// </summary>
		public bool IsEqual (EntityType type, string variation)
		{
			if (variation == null || variation == string.Empty)
				variation = "default";
			return (EntityType == type && Variation.ToLowerInvariant () == variation.ToLowerInvariant ());
		}

		public override string ToString ()
		{
			return string.Format ("[EntityPrefab: AssetName={0}, EntityType={1}, Variation={2}, Prefab={3}]", AssetName, 
				EntityType, Variation, Prefab);
		}
	}

	public class EntityPrefabFactory : MonoBehaviour {
		private List <EntityPrefab> prefabs = null;

		public EntityPrefabFactory()
		{
			
		}

		void Awake()
		{
		}

		public void init(EntityType character)
		{
			// Order matters because lookups stop at the first match. Both Trump entries use asset
			// name "Trump", so one loaded object serves the "Trump" and "default" Soldier
			// variations.
			this.prefabs = new List<EntityPrefab>();
			this.prefabs.Add( new EntityPrefab("assets/game/prefab/entities/default", "Key", Pelvazo.Game.Logic.Board.Entities.EntityType.Key, "default"));
			this.prefabs.Add( new EntityPrefab("assets/game/prefab/entities/default", "Star", Pelvazo.Game.Logic.Board.Entities.EntityType.Star, "default"));
			this.prefabs.Add( new EntityPrefab("assets/game/prefab/entities/default", "MiniStar", Pelvazo.Game.Logic.Board.Entities.EntityType.MiniStar, "default"));
			this.prefabs.Add( new EntityPrefab("assets/game/prefab/entities/default", "Luggage", Pelvazo.Game.Logic.Board.Entities.EntityType.Luggage, "default"));
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/entities/default", "Magnet", Pelvazo.Game.Logic.Board.Entities.EntityType.Magnet, "default"));
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/entities/default", "Shadow", Pelvazo.Game.Logic.Board.Entities.EntityType.Shadow, "default"));
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/entities/default", "Warp", Pelvazo.Game.Logic.Board.Entities.EntityType.Warp, "default"));
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/entities/default", "Balloon", Pelvazo.Game.Logic.Board.Entities.EntityType.Balloon, "default"));
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/entities/default", "BlackBox", Pelvazo.Game.Logic.Board.Entities.EntityType.BlackBox, "default"));
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/entities/default", "BlockLisa", Pelvazo.Game.Logic.Board.Entities.EntityType.RisaBlock, "default"));
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/entities/default", "Block", Pelvazo.Game.Logic.Board.Entities.EntityType.Block, "default"));
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/entities/default", "Egg", Pelvazo.Game.Logic.Board.Entities.EntityType.Egg, "default"));
			this.prefabs.Add( new EntityPrefab("assets/game/prefab/entities/default", "Treasure", Pelvazo.Game.Logic.Board.Entities.EntityType.Treasure, "default"));

			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/character/daniel", "Daniel", Pelvazo.Game.Logic.Board.Entities.EntityType.Daniel, "default"));
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/character/emeralda", "Emeralda", Pelvazo.Game.Logic.Board.Entities.EntityType.Emeralda, "default"));
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/character/noa", "Noa", Pelvazo.Game.Logic.Board.Entities.EntityType.Noa, "default"));
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/character/pierrot", "Pierrot", Pelvazo.Game.Logic.Board.Entities.EntityType.Pierrot, "default"));
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/character/risa", "Risa", Pelvazo.Game.Logic.Board.Entities.EntityType.Risa, "default"));

			// Soldier has several variations, each in its own pack; Wizard maps to Guard by
			// default and to Skeleton by variation.
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/enemies/trump", "Trump", Pelvazo.Game.Logic.Board.Entities.EntityType.Soldier, "Trump") );
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/enemies/thief", "Thief", Pelvazo.Game.Logic.Board.Entities.EntityType.Thief, "default") );
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/enemies/guard", "Guard", Pelvazo.Game.Logic.Board.Entities.EntityType.Wizard, "default") );
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/enemies/witch", "Witch", Pelvazo.Game.Logic.Board.Entities.EntityType.Soldier, "Witch") );
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/enemies/trump", "Trump", Pelvazo.Game.Logic.Board.Entities.EntityType.Soldier, "default") );
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/enemies/chess", "Chess", Pelvazo.Game.Logic.Board.Entities.EntityType.Soldier, "Chess") );
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/enemies/skeleton", "Skeleton", Pelvazo.Game.Logic.Board.Entities.EntityType.Wizard, "Skeleton") );
			this.prefabs.Add (new EntityPrefab ("assets/game/prefab/enemies/soldier", "Soldier", Pelvazo.Game.Logic.Board.Entities.EntityType.Soldier, "Soldier") );
		}

        /// <summary>
        /// The first entry matching type and variation wins. A match whose Prefab was never
        /// populated returns null at once rather than trying the default.
        /// </summary>
        public GameObject CreateEntityPrefab(EntityType entityType, string variation = "default")
        {
			foreach (var proto in prefabs) {
				if (proto.IsEqual (entityType, variation)) {
					if (proto.Prefab == null) {
						Debug.LogError ("This prefab is not preloaded " + proto);
						return null;
					}
					return UnityEngine.Object.Instantiate(proto.Prefab);
				}
			}
			Debug.LogWarning ("TODO: Remove this warning, if it ever happens game is broken! Unable to instantiate entity Prefab: " 
				+ entityType.ToString () + ", " + variation);
			// Fallback to the type's "default" entry: a Soldier asked for as "Knight" gets the
			// Trump entry, since the "Trump"-variation line before it does not match "default". A
			// type with no entry at all returns null.
			foreach (var proto in prefabs) {
				if (proto.IsEqual (entityType, "default")) {
					if (proto.Prefab == null) {
						Debug.LogError ("This default prefab is not preloaded " + proto);
						return null;
					}
					return UnityEngine.Object.Instantiate (proto.Prefab);
				}
			}
			return null;
		}

		/// <summary>
		/// Builds pack-to-asset-name lists for preloading: [(Soldier, "Witch"), (Key, null)] yields
		/// {"assets/game/prefab/enemies/witch": [Witch], "assets/game/prefab/entities/default":
		/// [Key]}. Each input pair adds one name, so a repeated pair lists its asset again.
		/// </summary>
		public Dictionary <string, List <string>> GetAssetNames (List <KeyValuePair<EntityType, string>> tiles)
		{
			var ret = new Dictionary<string, List<string>> ();
			foreach (var pair in tiles) {
				bool found = false;
				foreach (var proto in prefabs) {
					if (proto.IsEqual (pair.Key, pair.Value)) {
						if (!ret.ContainsKey (proto.AssetPack))
							ret.Add (proto.AssetPack, new List<string> ());
						found = true;
						ret [proto.AssetPack].Add (proto.AssetName);
						break;
					}
				}
				// Mirrors the fallback in CreateEntityPrefab so the asset it will later clone gets
				// loaded; a type absent from the table contributes nothing.
				if (!found) {
					Debug.LogWarning ("Fallback: this Entity Prefab can't be found: " + pair.Key + ", " + pair.Value);
					foreach (var proto in prefabs) {
						if (proto.IsEqual (pair.Key, "default")) {
							if (!ret.ContainsKey (proto.AssetPack))
								ret.Add (proto.AssetPack, new List<string> ());
							found = true;
							ret [proto.AssetPack].Add (proto.AssetName);
							break;
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Matches on asset name only, so every entry sharing that name receives the same object,
		/// and entries whose name is not among the keys keep a null Prefab. The log compares the
		/// loaded count with the table size.
		/// </summary>
		public void PopulatePrefabs (Dictionary<string, GameObject> loadedPrefabs)
		{
			Debug.Log ("Entity Prefabs, Loaded only " + loadedPrefabs.Count + " / " + this.prefabs.Count);
			foreach (var proto in loadedPrefabs) { 
				foreach (var fact in this.prefabs) {
					if (fact.AssetName == proto.Key) {
						fact.Prefab = proto.Value;
					}			
				}
			}
		}
	}
}
