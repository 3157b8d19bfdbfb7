/*
 * Marker component for one dot of a map path.
 */
using UnityEngine;

namespace Pelvazo.Map.Ui {
    public class MapPathPoint : MonoBehaviour {

        public void Init() {
        }
    }
}
