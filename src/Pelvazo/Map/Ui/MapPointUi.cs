/*
 * Base view for a point on the map. It follows a MapPointLogic through PropertyChanged and stores
 * the drawn paths to linked points. Change events are handled only when they come from a
 * StageLogic, and location, lock and visibility changes are only logged. MapPathGenerator fills
 * pathDic, and GetConnectionToMapPointUi reads from it.
 */
using UnityEngine;
using System.ComponentModel;
using Pelvazo.Map.Logic;
using System.Collections.Generic;

namespace Pelvazo.Map.Ui {
    public class MapPointUi : MonoBehaviour {
        protected TextMesh text;
        private MapPointLogic mapPoint;
        public Dictionary<MapPointLogic, MapPath> pathDic = new Dictionary<MapPointLogic, MapPath> ();

        public MapPointLogic MapPoint {
            get {
                return mapPoint;
            }
            set {
                // Detaching from the previous logic point stops its events from still reaching
                // this view.
                if (mapPoint != null)
                    mapPoint.PropertyChanged -= MapPointPropertyChanged;

                mapPoint = value;
                mapPoint.PropertyChanged += MapPointPropertyChanged;
            }
        }

        public virtual void Awake () {
            name = "MapPoint";

            // Try to find the text transform, if it doesn't exist then the map point doesn't have any text.
            Transform textTransform = transform.Find ("Text");
            if (textTransform != null) {
                // Sorting order 10 draws the text above renderers with a lower order in the same
                // layer.
                textTransform.GetComponent<MeshRenderer> ().sortingOrder = 10;
                text = textTransform.GetComponent<TextMesh> ();
            }
        }

        private void MapPointPropertyChanged (object sender, PropertyChangedEventArgs e) {
            // Senders that are not StageLogic, such as a map bound to MapUi, are ignored.
            StageLogic mapPoint = sender as StageLogic;
            if (mapPoint == null)
                return;

            switch (e.PropertyName) {
                case "X":
                case "Y":
                    ChangeLocation (mapPoint);
                    break;
                case "Locked":
                    ChangeLock (mapPoint);
                    break;
                case "Visible":
                    ChangeVisibility (mapPoint);
                    break;
            }
        }

        private void ChangeLocation (MapPointLogic mapPoint) {
            Debug.Log ("UI MapPoint: Location Changed");
        }

        private void ChangeLock (MapPointLogic mapPoint) {
            Debug.Log ("UI MapPoint: Lock Changed");
        }

        private void ChangeVisibility (MapPointLogic mapPoint) {
            Debug.Log ("UI MapPoint: Visibility Changed");
        }

        public MapPath GetConnectionToMapPointUi(MapPointUi mapPointUi) {
            // The indexer throws KeyNotFoundException when no path was generated to that point,
            // for example when the points are not linked.
            return pathDic[mapPointUi.MapPoint];
        }
    }
}
