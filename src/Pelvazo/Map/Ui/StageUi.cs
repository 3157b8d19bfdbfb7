/*
 * View for one stage. It maps each MapPointState to a sprite, shows the stage number and its state
 * sprite when a stage is assigned, and tints itself yellow when it becomes the new stage and white
 * when it is the old one.
 */
using UnityEngine;
using Pelvazo.Map.Camera;
using System.Collections.Generic;
using Pelvazo.Map.Logic;

namespace Pelvazo.Map.Ui {
    public class StageUi : MapPointUi {
        public MapPointSprites[] sprites;
        private SpriteRenderer image;
        public Dictionary<MapPointState, Sprite> images = new Dictionary<MapPointState, Sprite> ();

        public StageLogic Stage {
            get {
                return MapPoint as StageLogic;
            }

            set {
                MapPoint = value;
                name = "Stage " + value.StageNumber;
                if(text != null)
                    text.text = value.StageNumber.ToString ();
                // Throws if no sprite was configured for this state. Awake must already have
                // filled images, which it does when the prefab is instantiated active.
                image.sprite = images[value.State];
            }
        }

        public override void Awake () {
            base.Awake ();
            name = "Stage";

            // Save all the possible sprites that this point can hold
            image = transform.Find ("Sprite").GetComponent<SpriteRenderer> ();
            for (int i = 0; i < sprites.Length; i++) {
                // Dictionary.Add throws if two entries share a state.
                images.Add (sprites[i].state, sprites[i].sprite);
            }
        }

        public void OnMapStageChange(StageLogic oldStage, StageLogic newStage) {
            // The new stage is checked first, so when old and new are the same stage it stays
            // highlighted.
            if(Stage == newStage) {
                this.transform.Find("Sprite").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 0f);
            } else if(Stage == oldStage) {
                this.transform.Find("Sprite").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f);
            }
        }
    }
}
