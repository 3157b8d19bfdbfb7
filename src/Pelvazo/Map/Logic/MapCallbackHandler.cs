/*
 * Callback signatures for map and stage changes: the added and removed callbacks pass one MapLogic
 * or StageLogic, and the changed callbacks pass the old and the new one.
 */
using UnityEngine;

namespace Pelvazo.Map.Logic
{
	public delegate void OnMapAddedHandler(MapLogic map);
	public delegate void OnMapChangedHandler(MapLogic oldMap, MapLogic newMap);
	public delegate void OnMapRemovedHandler(MapLogic map);

	public delegate void OnStageAddedHandler(StageLogic stage);
	public delegate void OnStageChangedHandler(StageLogic oldStage, StageLogic newStage);
	public delegate void OnStageRemovedHandler(StageLogic stage);
}
