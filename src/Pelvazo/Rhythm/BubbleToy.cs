/*
 * A toy note that must be tapped a set number of times. The first tap catches it and records its
 * accuracy. The toy then waits at y 0 for Duration, and the last tap plays "Get" and ends it.
 */
using UnityEngine;

namespace Pelvazo.Rhythm
{
	public class BubbleToy : Bubble
	{
		public SpriteRenderer toySpriteRenderer;

		public int ToyId { get; set; }

		private bool caught = false;
		private int remainingTap;

		public void SetPapemeloParams (int toyId, int remainingTap)
		{
			ToyId = toyId;
			this.remainingTap = remainingTap;
		}

		public void SetToySprite (Sprite sprite)
		{
			toySpriteRenderer.sprite = sprite;
		}

		public override bool Move (int now)
		{
			var time = now - Timestamp;
			if (time > (Constants.MAX_TIME + Duration))
				return false;

			Vector3 pos;
			if (!caught || time < 0) { // moving toward the player
				pos = new Vector3 (x, -time * Constants.SPEED, 0);
			} else if (time < Duration){ // held at the center
				pos = new Vector3 (x, 0, 0);
			} else { // moving toward the end
				pos = new Vector3 (x, (Duration - time) * Constants.SPEED, 0);
			}

			transform.localPosition = Vector3.SmoothDamp (transform.localPosition, pos, ref velocity, smoothTime);

			return true;
		}

		public override int Trigger (int time)
		{
			if (!caught) {
				caught = true;
				accuracy = GetAccuracy (time);
			}

			// With remainingTap 3, taps one and two return Papemelo and the third returns
			// PapemeloEnd. A start value of 0 or less ends the note on the first tap.
			remainingTap--;
			if (remainingTap <= 0) {
				triggered = true;

				GetComponent<Animator> ().SetTrigger ("Get");
				return (int)NoteType.PapemeloEnd;
			} else {
				return (int)NoteType.Papemelo;
			}
		}

		public override bool isTappable (int time)
		{
			if (triggered || time < (Timestamp - NoteAccuracy.GOOD))
				return false;

			// Before the catch, only the early bound applies here. isMissed closes an uncaught toy
			// after the GOOD window and a caught one after Duration.
			int validScope = caught ? Duration : NoteAccuracy.GOOD;
			if (caught && time > Timestamp + validScope)
				return false;
				
			return true;
		}

		/// <summary>
		/// Returns false so the toy is never graded as a hold, even though Duration is set.
		/// </summary>
		public override bool isLongNote ()
		{
			return false;
		}

		public override bool isMissed (int time)
		{
			int validScope = caught ? Duration : NoteAccuracy.GOOD;
			if (!triggered && time > Timestamp + validScope) {
				triggered = true;
				return true;
			}

			return false;
		}
	}
}
