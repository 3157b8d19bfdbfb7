/*
 * Keeps a table from HUD element type to its prefab asset, using a load-then-instantiate cycle:
 * init fills the table, GetAssetNames lists what to load, PopulatePrefabs attaches loaded objects
 * by asset name, and the Create methods clone them. Lookups use the type alone, with no variation
 * or fallback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Huds;
using UnityEngine.SceneManagement;


namespace Pelvazo.Game.Ui.Hud {

	public class HudPrefab {

		public HudPrefab(string assetPack, string assetName, HudType type)
		{
			AssetPack = assetPack;
			AssetName = assetName;
			HudType = type;
		}

		public string AssetPack {
			get;
			private set;
		}

		public string AssetName {
			get;
			private set;
		}

		public HudType HudType {
			get;
			private set;
		}
		
		public GameObject Prefab {
			get;
			set;
		}
		
		/// <summary>
		/// Compares type only; each HudType in the table has one entry, so the first match is the
		/// only one.
		/// </summary>
		public bool IsEqual (HudType type)
		{
			return HudType == type;
		}
		
		public override string ToString ()
		{
			return string.Format ("[HudPrefab: AssetName={0}, HudType={1}, Prefab={2}]", AssetName, 
			                       HudType, Prefab);
		}
	}
	
	public class HudPrefabFactory : MonoBehaviour {
		private List <HudPrefab> prefabs = null;
		
		public HudPrefabFactory()
		{
			
		}
		
		void Awake()
		{
		}
		
		public void init()
		{
			this.prefabs = new List<HudPrefab>();
			this.prefabs.Add( new HudPrefab("assets/game/prefab/hud", "HudCutinRisa", HudType.CutinRisa));
			this.prefabs.Add( new HudPrefab("assets/game/prefab/hud", "HudCutinEmeralda", HudType.CutinEmeralda));
			this.prefabs.Add( new HudPrefab("assets/game/prefab/hud", "HudCutinNoa", HudType.CutinNoa));
			this.prefabs.Add( new HudPrefab("assets/game/prefab/hud", "HudCutinPierrot", HudType.CutinPierrot));
			this.prefabs.Add( new HudPrefab("assets/game/prefab/hud", "HudCutinDaniel", HudType.CutinDaniel));
			this.prefabs.Add( new HudPrefab("assets/game/prefab/hud", "LostHudStar", HudType.LostStar));
		}
		
		/// <summary>
		/// Returns null both when the type is unknown and when its entry was never populated, so
		/// callers cannot tell the two apart from the result.
		/// </summary>
		public GameObject CreateHudPrefab(HudType hudType)
		{
			foreach (var proto in prefabs) {
				if (proto.IsEqual (hudType)) {
					if (proto.Prefab == null) {
						Debug.LogError ("This prefab is not preloaded " + proto);
						return null;
					}
					return UnityEngine.Object.Instantiate(proto.Prefab);
				}
			}
			Debug.LogWarning ("TODO: Remove this warning, if it ever happens game is broken! Unable to instantiate hud Prefab: " 
			                  + hudType.ToString ());
			return null;
		}

		/// <summary>
		/// Translates each of the five character types that have a cut-in to its HudType; any other
		/// entity type returns null without a log.
		/// </summary>
		public GameObject CreateCutinPrefab (Logic.Board.Entities.EntityType entityType)
		{
			if(entityType == Logic.Board.Entities.EntityType.Risa)
			{
				return this.CreateHudPrefab(HudType.CutinRisa);
			}
			if(entityType == Logic.Board.Entities.EntityType.Emeralda)
			{
				return this.CreateHudPrefab(HudType.CutinEmeralda);
			}
			if(entityType == Logic.Board.Entities.EntityType.Noa)
			{
				return this.CreateHudPrefab(HudType.CutinNoa);
			}
			if(entityType == Logic.Board.Entities.EntityType.Pierrot)
			{
				return this.CreateHudPrefab(HudType.CutinPierrot);
			}
			if(entityType == Logic.Board.Entities.EntityType.Daniel)
			{
				return this.CreateHudPrefab(HudType.CutinDaniel);
			}
			
			return null;
		}
		
		/// <summary>
		/// There is no fallback or warning here: types with no entry are skipped silently, and a
		/// repeated type lists its asset name twice. All current entries share the
		/// "assets/game/prefab/hud" pack.
		/// </summary>
		public Dictionary <string, List <string>> GetAssetNames (List <HudType> list)
		{
			var ret = new Dictionary<string, List<string>> ();
			foreach (var pair in list) {
				foreach (var proto in prefabs) {
					if (proto.IsEqual (pair)) {
						if (!ret.ContainsKey (proto.AssetPack))
							ret.Add (proto.AssetPack, new List<string> ());
						ret [proto.AssetPack].Add (proto.AssetName);
						break;
					}
				}
			}
			return ret;
		}
		
		/// <summary>
		/// Matches by asset name, so a loaded key naming no entry is ignored and unmatched entries
		/// keep a null Prefab.
		/// </summary>
		public void PopulatePrefabs (Dictionary<string, GameObject> loadedPrefabs)
		{
			Debug.Log ("Hud Prefabs, Loaded only " + loadedPrefabs.Count + " / " + this.prefabs.Count);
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
