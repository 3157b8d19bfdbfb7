/*
 * Bobs its object endlessly up and down by stroke local units, each leg lasting duration seconds.
 */
using UnityEngine;
using DG.Tweening;

namespace Pelvazo.WorldMap.Ui {
    public class UiArrow : MonoBehaviour
    {
        public float duration = 1.0f;
        public float stroke = 100.0f;

        void Start(){
          transform.DOLocalMoveY(stroke, duration).SetRelative().SetLoops(-1, LoopType.Yoyo);
        }
    }
}
