/*
 * Serializable data classes for a world map: a world holds a background and a list of maps, and
 * each map holds its own id, name, background, location, stages and an integer links list. Each
 * stage carries a mission, a location and links. The classes hold data only, with no logic.
 */
using System;
using System.Collections.Generic;

namespace Pelvazo.Map.Data
{
	[System.Serializable]
	public class MapData
	{
		public int                  id;
		public string               name;
		public string               background;
		public WorldMapStageLocationData location;
		public List<MapStageData>   stages;
		public List<int>            links;
	}
	
	[System.Serializable]
	public class MapStageData
	{
		public int                      id;
		public MapStageMissionData      mission;
		public MapStageLocationData     location;
		public List<int>                links;
	}
	
	[System.Serializable]
	public class MapStageMissionData
	{
		public string           type;
		public string[]         characters;
		public int              difficulty;

		public int              move;
		public int              key;
	}
	
	/// <summary>
	/// Stage positions and world-map positions are separate classes, though each holds only integer
	/// x and y.
	/// </summary>
	[System.Serializable]
	public class MapStageLocationData
	{
		public int          x;
		public int          y;
	}

	[System.Serializable]
	public class WorldMapStageLocationData
	{
		public int          x;
		public int          y;
	}

	[System.Serializable]
	public class WorldMapData
	{
		public string			background;
		public List<MapData>	maps;
	}
}
