/*
 * Places the player in its parent's local space at whole-number coordinates.
 */
using UnityEngine;

namespace Pelvazo.Map.Ui {
    public class PlayerUi : MonoBehaviour {
        public void SetPosition (int x, int y) {
            this.transform.localPosition = new Vector3 (x, y, 0);
        }
    }
}
