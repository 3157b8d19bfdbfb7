/*
 * Draws a short trail of three pooled sprite copies. The constructor clones the given object three
 * times under the same parent and hides the copies. Rotate picks the sprite for a direction and
 * lines the copies up from a shared default position, and Show reveals them with fading opacity.
 * SetLayer places the copies in a given sorting band, and Hide deactivates them again.
 */
using UnityEngine;
using System.Collections.Generic;
using Pelvazo.Game.Logic.Board;

namespace Pelvazo.Game.Ui.Effect
{
	public class TrailUi
	{
		private List<SpriteRenderer> pooledObjects;
		private int pooledAmount = 3;
		private SpriteRenderer spriteRenderer;
        private Vector3 defaultPosition;

		public TrailUi(GameObject pooledObject, Sprite left, Sprite right, Sprite back, Sprite front)
		{
			this.pooledObjects = new List<SpriteRenderer>();
            spriteLeft = left;
            spriteRight = right;
            spriteBack = back;
            spriteFront = front;
			for (int index = 0; index < pooledAmount; index ++) {
				GameObject go = MonoBehaviour.Instantiate(pooledObject);
				this.spriteRenderer = go.GetComponent<SpriteRenderer>();
				go.transform.position = go.transform.localPosition;
				go.transform.SetParent(pooledObject.transform.parent, false);
				go.SetActive(false);
				// This is recomputed on each pass, so the default position ends as the last copy's
				// local position raised 50 units. The spriteRenderer field likewise ends as the
				// last copy's renderer.
				this.defaultPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + 50, go.transform.localPosition.z);
				this.pooledObjects.Add(spriteRenderer);
			}
		}

        public Sprite spriteLeft { get; set; }
        public Sprite spriteRight { get; set; }
        public Sprite spriteBack { get; set; }
        public Sprite spriteFront { get; set; }

		public void SetLayer (int entityOrder)
		{
			foreach (SpriteRenderer spriteRenderer in this.pooledObjects) {
				// Keeps the last two digits of the current order as an offset inside the band.
				// Order 3 with entityOrder 500 gives 503, and a later call with 600 gives 603.
				spriteRenderer.sortingOrder = entityOrder + (spriteRenderer.sortingOrder % 100);
				spriteRenderer.sortingLayerName = "Entity";
			}
		}

		public void Rotate (Direction direction)
		{
            Vector3 CellAlignment;
			// Any direction other than Up, Down or Left falls to the right-facing case.
			switch (direction) {
			case Direction.Up:
				CellAlignment = new Vector3(0, -100, 0);
				break;
			case Direction.Down:
				CellAlignment = new Vector3(0, 100, 0);
				break;
			case Direction.Left:
				CellAlignment = new Vector3(75, 0, 0);
				break;
			default:
				CellAlignment = new Vector3(-75, 0, 0);
				break;
			}
            // Offset each particule
            int offset = 0;
            foreach (SpriteRenderer spriteRenderer in pooledObjects)
            {
                switch (direction)
                {
                    case Direction.Up:
                        spriteRenderer.sprite = spriteBack;
                        break;
                    case Direction.Down:
                        spriteRenderer.sprite = spriteFront;
                        break;
                    case Direction.Left:
                        spriteRenderer.sprite = spriteLeft;
                        break;
                    default:
                        spriteRenderer.sprite = spriteRight;
                        break;
                }
                // Copy k sits at the default position plus alignment times k. For Up, the copies
                // land 0, 100 and 200 units below the default position, trailing opposite the
                // direction.
                spriteRenderer.transform.localPosition = (this.defaultPosition + (CellAlignment * offset));
                offset++;
            }
		}

		public void Show()
		{
            int index = 0;
            foreach (SpriteRenderer spriteRenderer in pooledObjects)
            {
                spriteRenderer.gameObject.SetActive(true);
                Color newColor = spriteRenderer.color;
                // Opacity falls 1, 0.8, 0.6 in the same order Rotate places the copies, so the
                // copy at the default position is solid.
                newColor.a = 1 - (0.2f * index);
                spriteRenderer.color = newColor;
                index++;
            }
		}

		public void Hide()
		{
			foreach (SpriteRenderer spriteRenderer in pooledObjects) {
				spriteRenderer.gameObject.SetActive(false);
			}
		}

		public override string ToString ()
		{
			return string.Format ("[TrailUi]");
		}
	}
}
