/*
 * Shows a sprite grading one note hit, then destroys itself after lifetime seconds. SetAccuracy
 * picks the sprite from an accuracy value of the kind Bubble.GetAccuracy returns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolnoTec;

namespace Pelvazo.Rhythm
{
	public class AccuracyLabel : MonoBehaviour
	{
		public float lifetime;
		public SpriteRenderer spriteRenderer;
		public Sprite[] sprites;

		public AudioManager audioManager{ get { return SingletonComponent<AudioManager>.Instance; } }

		private void Start ()
		{
			StartCoroutine (AutodestructCoroutine ());
		}

		protected IEnumerator AutodestructCoroutine ()
		{
			yield return new WaitForSeconds (lifetime);
			Destroy (gameObject);
		}

		public void SetAccuracy (int accuracy)
		{
			Sprite sprite = null;

			// Sprite slots are 3 miss, 2 perfect, 1 great and 0 good. A value that matches no band
			// leaves the renderer with no sprite.
			if (accuracy == NoteAccuracy.MISSED)
				sprite = sprites [3];
			else if (accuracy <= NoteAccuracy.PERFECT)
				sprite = sprites [2];
			else if (accuracy <= NoteAccuracy.GREAT)
				sprite = sprites [1];
			else if (accuracy <= NoteAccuracy.GOOD)
				sprite = sprites [0];

			spriteRenderer.sprite = sprite;
		}
	}
}
