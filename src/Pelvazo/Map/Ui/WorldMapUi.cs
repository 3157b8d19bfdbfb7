/*
 * Draws the world map: a background sprite whose bounds set the camera area, and one WorldStageUi
 * node per map point, placed on a grid under a container offset from the background. It follows a
 * WorldMapLogic through its add, change and remove events. Each frame it turns a left click on a
 * stage node into a change of the logic's current map. Init must run before the first Update,
 * because it creates the node dictionary and the container and sets the camera that clicks are
 * raycast through.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Pelvazo.Map.Camera;
using Pelvazo.Map.Logic;
using Pelvazo.Utils;

namespace Pelvazo.Map.Ui
{
     public class WorldMapUi : MonoBehaviour
     {
          public WorldStageUi UIWORLDSTAGE_PREFAB;
          public MapPathPoint PATHPOINT_PREFAB;
          /// <summary>
          /// Local units between grid cells, so a map point at X=3, Y=2 is placed at (300, 200).
          /// </summary>
          private int tileSize = 100;

          private Transform stagesContainer;

          private Dictionary<MapPointLogic, MapPointUi> uiStages;
          private WorldMapLogic worldMap;

          public WorldMapLogic WorldMap
          {
               get { return worldMap; }
               // Handlers move from the old logic to the new one, so a replaced map stops updating
               // this view. The new value must not be null, because handlers are attached to it.
               set
               {
                    if (worldMap != null)
                    {
                         worldMap.OnMapAdded -= AddMapPoint;
                         worldMap.OnMapChanged -= ChangeMap;
                         worldMap.OnMapRemoved -= RemoveMap;
                    }

                    worldMap = value;
                    worldMap.OnMapAdded += AddMapPoint;
                    worldMap.OnMapChanged += ChangeMap;
                    worldMap.OnMapRemoved += RemoveMap;
               }
          }

          Camera.MapCamera mapCamera;

          public MapCamera MapCamera
          {
               get { return mapCamera; }
               set
               {
                    mapCamera = value;
                    // bounds comes from the background sprite, so SetBackground has to run before
                    // a camera is assigned.
                    mapCamera.bounds = bounds;
               }
          }

          Bounds bounds;

          public void Init(WorldMapLogic worldMapLogic, MapCamera mapCamera)
          {
               this.name = "WorldMap";
               this.WorldMap = worldMapLogic;
               // The order matters here. The background needs the logic's Background name, and the
               // container offset and camera bounds below both need the bounds that SetBackground
               // computes.
               SetBackground();

               stagesContainer = new GameObject("Stages").transform;
               stagesContainer.SetParent(this.transform, false);
               // Moves the grid origin left by half the background's width and down by half its
               // height, e.g. to (−10, −5) for a 20×10 background.
               stagesContainer.localPosition = new Vector3(-bounds.size.x / 2, -bounds.size.y / 2, 0);

               MapCamera = mapCamera;

               uiStages = new Dictionary<MapPointLogic, MapPointUi>();

               for (int i = 0; i < WorldMap.ReadOnlyMaps.Count; i++)
               {
                    MapPointLogic map = WorldMap.ReadOnlyMaps[i];
                    AddMapPoint(map);

               }

               MapCamera.SetPosition(bounds.extents.x, bounds.extents.y);
               MapCamera.InterpolateZoom(512, -1);
          }

          void SetBackground()
          {
               SpriteRenderer spRenderer = GetComponent<SpriteRenderer>();

               string filename = "Images/Map/Backgrounds/" + worldMap.Background;

               spRenderer.sprite = Resources.Load<Sprite>(filename);

               bounds = spRenderer.bounds;

          }

          void AddMapPoint(MapPointLogic map)
          {
               WorldStageUi nodeUi = Object.Instantiate(UIWORLDSTAGE_PREFAB);
               nodeUi.transform.SetParent(stagesContainer, false);

               nodeUi.transform.localPosition = new Vector3(map.X * tileSize, map.Y * tileSize, 0);

               MapLogic mapLogic = map as MapLogic; ;
               nodeUi.Map = mapLogic;

               Debug.Log("UI WorldMap: Map Added " + mapLogic.Id);

               // Dictionary.Add throws if the same map point is added twice.
               uiStages.Add(map, nodeUi);
          }

          void RemoveMap(MapLogic map)
          {
               Debug.Log("UI WorldMap: Map Removed");
          }

          public void UnlockMap()
          {
               Debug.Log("UI WorldMap: Map Unlocked");
          }

          void ChangeMap(MapLogic oldMap, MapLogic newMap)
          {
               Debug.Log("UI WorldMap: Map Changed");
          }

          void Update()
          {
               MapInteraction();
          }

          void MapInteraction()
          {
               // Presses over UI elements (pointer ids 0 and -1) are ignored, so buttons drawn
               // above the map don't also select a stage.
               if (EventSystem.current.IsPointerOverGameObject(0) || EventSystem.current.IsPointerOverGameObject(-1))
                    return;

               if (Input.GetMouseButtonDown(0))
               {
                    var MapPointUi = GetMapPointAtPos(Input.mousePosition);

                    if (!(MapPointUi is WorldStageUi))
                         return;

                    var mapUI = MapPointUi as WorldStageUi;
                    if (mapUI != null)
                    {
                         SelectMap(mapUI);
                    }
               }
          }

          MapPointUi GetMapPointAtPos(Vector3 pos)
          {
               // A 2D raycast with zero direction finds a collider under the clicked world point.
               // A hit on an object without a MapPointUi returns null.
               var hit = Physics2D.Raycast(mapCamera.currentCamera.ScreenToWorldPoint(pos), Vector2.zero);

               if (hit.collider != null)
               {
                    var mapPointUi = hit.collider.gameObject.GetComponent<MapPointUi>();
                    return mapPointUi;
               }

               return null;
          }

          void SelectMap(WorldStageUi worldStageUi)
          {
               var map = worldStageUi.Map;
               Debug.Log("Selected map: " + map.Id + " " + map.Name + " (" + map.X + "," + map.Y + ")");

               // some fake action to trigger set map
               WorldMap.CurrentMap = null;
               // Clearing first makes this assignment count as a change even when the same map is
               // picked again. The lookup uses map.Id as an index, so each Id must match its
               // position in ReadOnlyMaps.
               WorldMap.CurrentMap = WorldMap.ReadOnlyMaps[map.Id];
          }
     }
}
