/*
 * Builds and runs the map scene. Init binds the map logic and loads the background, whose bounds
 * position the stage container and limit the camera. It then creates one StageUi per stage, draws
 * the paths and spawns the player with its controller. Each frame a click on a stage, when not
 * over UI, sets a new goal. Pathfinder routes the player there while the camera pans alongside.
 * Arrival callbacks handle any re-routing and then commit the current stage.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using SolnoTec;
using Pelvazo.Map.Logic;
using Pelvazo.Map.Camera;
using Pelvazo.Common.Scene;

namespace Pelvazo.Map.Ui {
    public class MapUi : MapPointUi {
        [Tooltip ("Prefab that will be used to render the player")]
        public PlayerUi PLAYER_PREFAB;

        [Tooltip ("Prefab that will be used to render the map stage")]
        public StageUi UISTAGE_PREFAB;

        [Tooltip ("Prefab that will be used to render the map path point")]
        public MapPathPoint PATHPOINT_PREFAB;

        [Tooltip("Factory that holds all the stage prefabs for the game")]
        public StagePrefabFactory stagePrefabs;

        /// <summary>
        /// Converts grid coordinates to local units; a stage at (3,2) is placed at (300,200) inside
        /// the stages container.
        /// </summary>
        public static int tileSize = 100;
        private PlayerUi player;
        private PlayerUiController playerController;
        private Transform stagesContainer;
        private MapCamera mapCamera;
        private Bounds bounds;
        private StageUi goalUi;
        private Dictionary<StageLogic, MapPointUi> uiStages;

        public MapLogic Map {
            get {
                return MapPoint as MapLogic;
            }

            set {
                name = "Map " + value.Id;
                MapLogic oldMap = MapPoint as MapLogic;

                // Remove events from old mapLogic
                if (oldMap != null) {
                    // Unhooking the old map stops its stage events from reaching this view.
                    oldMap.OnStageAdded -= AddMapPoint;
                    oldMap.OnStageChanged -= ChangeStage;
                    oldMap.OnStageRemoved -= RemoveStage;
                }

                // The MapPoint setter also moves the PropertyChanged subscription to the new map.
                MapPoint = value;

                // Add events to new mapLogic
                value.OnStageAdded += AddMapPoint;
                value.OnStageChanged += ChangeStage;
                value.OnStageRemoved += RemoveStage;
            }
        }

        public MapCamera MapCamera {
            get {
                return mapCamera;
            }
            set {
                mapCamera = value;
                // The camera receives a copy of the current bounds, so SetBackground must run
                // first, as Init does.
                mapCamera.bounds = bounds;
            }
        }

        public void Init (MapLogic mapLogic, MapCamera mapCamera) {
            name = "Map";
            // Map must be set before SetBackground, which reads Map.Background.
            this.Map = mapLogic;
            SetBackground ();

            stagesContainer = new GameObject ("Stages").transform;
            stagesContainer.SetParent (transform, false);
            // Shifting by half the background size moves grid (0,0) to the background's lower-left
            // corner; for a 2000 by 1000 background the container sits at (-1000,-500).
            stagesContainer.localPosition = new Vector3 (-(bounds.size.x / 2), -(bounds.size.y / 2), 0);
            MapCamera = mapCamera;

            // AddMapPoint adds to this dictionary, so it must exist before the loop below.
            uiStages = new Dictionary<StageLogic, MapPointUi> ();

            // Iterate stages and calculate map size
            for (int i = 0; i < Map.ReadOnlyStages.Count; i++) {
                MapPointLogic stage = Map.ReadOnlyStages[i];
                AddMapPoint (stage);
            }

            // Need to iterate our stages in order to generate what they were linked to
            List<MapPointUi> mapPointList = new List<MapPointUi> (uiStages.Values);
            for (int i = 0; i < mapPointList.Count; i++) {
				MapPathGenerator.GenerateConnections (PATHPOINT_PREFAB, mapPointList[i]);
            }

            player = Instantiate (PLAYER_PREFAB);
            player.gameObject.transform.SetParent (stagesContainer, false);
            player.name = "Player";
            player.SetPosition (Map.CurrentStage.X * tileSize, Map.CurrentStage.Y * tileSize);
            this.playerController = new PlayerUiController (player);
			playerController.CurrentStage = Map.CurrentStage;
            playerController.OnArrivedToMapPoint += this.ArrivedToMapPoint;
            playerController.OnArrivedToGoal += this.ArrivedToGoal;

			// Toggle the current stage to make path appear on ui
			Map.CurrentStage = Map.CurrentStage;
			// The current stage's view starts as the goal, and SetGoal relies on goalUi being set.
			goalUi = uiStages[Map.CurrentStage] as StageUi;
           	
			MapCamera.InterpolatePositionAndZoom(
				Map.CurrentStage.X * tileSize,
				Map.CurrentStage.Y * tileSize,
				341f
			);
        }

        void OnDestroy () {
            // Removes each StageUi handler added in AddMapPoint and every map and controller
            // subscription, so the logic objects keep no references to destroyed views.
            foreach (KeyValuePair<StageLogic, MapPointUi> item in uiStages) {
                StageUi stageUi = item.Value as StageUi;
                if (stageUi != null) {
                    Map.OnStageChanged -= stageUi.OnMapStageChange;
                }
            }
            this.playerController.OnArrivedToMapPoint -= this.ArrivedToMapPoint;
            this.playerController.OnArrivedToGoal -= this.ArrivedToGoal;
            Map.OnStageAdded -= AddMapPoint;
            Map.OnStageChanged -= ChangeStage;
            Map.OnStageRemoved -= RemoveStage;
        }

        private void SetBackground () {
            SpriteRenderer renderer = GetComponent<SpriteRenderer> ();

            string background = "Images/Map/Backgrounds/" + Map.Background;
            // Resources.Load returns null when no sprite exists at that path under a Resources
            // folder.
            renderer.sprite = Resources.Load<Sprite> (background);

            bounds = renderer.bounds;
        }

        /// <summary>
        /// Used both for the initial stages and as the OnStageAdded handler. Points that are not
        /// StageLogic are logged and skipped.
        /// </summary>
        private void AddMapPoint (MapPointLogic stage) {
            Debug.Log ("UI Map: Stage Added" + stage);
            StageLogic stageLogic = stage as StageLogic;
            if (stageLogic == null) {
                Debug.LogError ("Could not cast MapPointLogic into StageLogic.");
                return;
            }
            // Uses the factory's "default" variation for the stage type.
            GameObject stagePrefab = this.stagePrefabs.CreateStagePrefab (stageLogic.Type);
            StageUi stageUi = stagePrefab.GetComponent<StageUi> ();
            stageUi.Stage = stageLogic;
            stageUi.transform.SetParent (stagesContainer, false);
            stageUi.transform.localPosition = new Vector3 (
                stageLogic.X * tileSize,
                stageLogic.Y * tileSize,
                0f
            );
            // Each stage view highlights itself through this event.
            Map.OnStageChanged += stageUi.OnMapStageChange;
            // Dictionary.Add throws if the same stage is added twice.
            uiStages.Add (stageLogic, stageUi);
        }

        private void RemoveStage (StageLogic stage) {
            Debug.Log ("UI Map: Stage Removed");
        }

        public void UnlockMap () {
            Debug.Log ("UI Map: Unlocked Map");
        }

        private void ChangeStage (StageLogic oldStage, StageLogic newStage) {
        }

        /// <summary>
        /// Removes the highlight from the old goal and highlights the new one directly. While the
        /// player is moving, only the target is recorded, and ArrivedToMapPoint routes from the
        /// next point reached. Otherwise the player is sent right away.
        /// </summary>
        private void SetGoal (StageUi stageUi) {
            goalUi.OnMapStageChange (goalUi.Stage, stageUi.Stage);
            stageUi.OnMapStageChange (goalUi.Stage, stageUi.Stage);
            goalUi = stageUi;
            if (playerController.moving) {
                playerController.TargetStage = goalUi.Stage;
            } else {
                GotoMapPoint(goalUi.Stage);
            }
        }

        private void GotoMapPoint(StageLogic stage) {
            Pathfinder pathfinder = new Pathfinder ();
            // The search starts from the controller's current stage, not from Map.CurrentStage.
            List<MapPointLogic> path = pathfinder.SearchPath (playerController.CurrentStage, stage);
            List<MapPointUi> pathUi = ConvertPathToUi (path);

            // FollowPath returns the travel time, so the camera pans over the same duration and
            // keeps pace with the player.
            float time = playerController.FollowPath (pathUi);
			MapCamera.InterpolatePosition(
				stage.X * tileSize,
				stage.Y * tileSize,
                time
			);
        }

        private List<MapPointUi> ConvertPathToUi (List<MapPointLogic> path) {
            List<MapPointUi> pathUi = new List<MapPointUi> ();
            foreach (StageLogic i in path) {
                // Each point is cast to StageLogic, and the indexer throws if a point on the path
                // has no view.
                pathUi.Add (uiStages[i]);
            }

            return pathUi;
        }

        private void ArrivedToMapPoint () {
            if (playerController.TargetStage != null) {
                // A goal changed mid-journey is routed from the point just reached, and the target
                // is then cleared.
                GotoMapPoint (playerController.TargetStage);
                playerController.TargetStage = null;
            }
        }

        private void ArrivedToGoal () {
            print ("Player arrived to goal");
            // The current stage is committed only when no re-route is pending.
            if (playerController.TargetStage == null) {
                Map.CurrentStage = this.goalUi.Stage;
            }
        }

        void Update () {
            MapInteraction ();
        }

        private void MapInteraction () {
            // Pointer id 0 covers the first touch and -1 covers the mouse, so clicks over UI
            // elements are ignored.
            if (EventSystem.current.IsPointerOverGameObject (0) || EventSystem.current.IsPointerOverGameObject (-1)) return;

            if (Input.GetMouseButtonDown (0)) {
                // The as cast drops hits on any MapPointUi that is not a StageUi, such as the map
                // itself.
                StageUi mapPointUi = this.GetMapPointAtPos(UnityEngine.Input.mousePosition) as StageUi;
                if(mapPointUi != null) {
                    SetGoal (mapPointUi);
                }
            }
        }

        private MapPointUi GetMapPointAtPos(Vector3 pos) {
            // A raycast with a zero direction returns the collider under that world point.
            RaycastHit2D hit = Physics2D.Raycast (SingletonComponent<GameContainer>.Instance.Camera.ScreenToWorldPoint (pos), Vector2.zero);
            if (hit.collider != null) {
                var mapPointUi = hit.collider.gameObject.GetComponent<MapPointUi> ();
                return mapPointUi;
            }

            return null;
        }
    }
}
