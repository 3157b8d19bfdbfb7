using System;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Tiles;

namespace Pelvazo.Game.Ui.Tile
{
	/// <summary>
	/// Describes one tile prefab by type and variation; Prefab is filled in after loading.
	/// </summary>
	public class TilePrefab
	{
		public TilePrefab(string assetPack, string assetName, TileType type, string variation = "default")
		{
			AssetPack = assetPack;
			AssetName = assetName;
			TileType = type;
			Variation = variation;
		}
		
		public string AssetPack{get;private set;}
		
		public string AssetName{get;private set;}
		
		public TileType TileType{get;private set;}

		public string Variation{get;private set;}

		public GameObject Prefab{get;set;}

		/// <summary>
		/// Null or empty variation counts as "default", and the comparison ignores case.
		/// </summary>
		public bool IsEqual(TileType type, string variation)
		{
			if (variation == null || variation == string.Empty) variation = "default";
			return TileType == type && Variation.ToLowerInvariant() == variation.ToLowerInvariant();
		}

		public override string ToString()
		{
			return string.Format("[TilePrefab: AssetName={0}, TileType={1}, Variation={2}, Prefab={3}]", AssetName, TileType, Variation, Prefab);
		}
	}
}
