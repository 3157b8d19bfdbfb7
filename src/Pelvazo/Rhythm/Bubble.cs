/*
 * Models one falling note: Init places it, Move slides it along y from its timestamp, and Trigger,
 * Release and the is-checks grade input against windows set by the NoteAccuracy thresholds.
 * Trigger must come before Release, because Release returns the accuracy that Trigger stored.
 */
using UnityEngine;
using SolnoTec;

namespace Pelvazo.Rhythm
{
	public class Bubble : MonoBehaviour
	{
		/// <summary>
		/// A hold must reach this share of Duration, counted from Timestamp, to keep its stored
		/// accuracy.
		/// </summary>
		private const float LONG_NOTE_VALID_RATIO = 0.6f;

		public int Timestamp { get; private set; }

		public int Duration { get; private set; }

		public int Track { get; private set; }

		protected bool triggered = false;
		protected int accuracy;

		protected float x;
		protected Vector3 velocity = Vector3.zero;
		protected float smoothTime = 0.05F;

		public AudioManager audioManager{ get { return SingletonComponent<AudioManager>.Instance; } }

		public void Init (int timestamp, int duration, int track, float x)
		{
			Timestamp = timestamp;
			Duration = duration;
			Track = track;

			this.x = x;
			this.transform.localPosition = new Vector3 (x, 20.999998f, 0);
		}

		public void AddTail ()
		{
			transform.FindChild ("tail").GetComponent<BubbleTail> ().CreateTail (Duration);
		}

		public virtual bool Move (int now)
		{
			var time = now - Timestamp;
			if (time > (Constants.MAX_TIME + Duration))
				return false;

			// The target y is 0 at Timestamp, above 0 before it and below 0 after it. With SPEED
			// near 0.00014, a time of -10000 targets y 1.4. SmoothDamp eases toward the target
			// instead of jumping there.
			var pos = new Vector3 (x, -time * Constants.SPEED, 0);
			transform.localPosition = Vector3.SmoothDamp (transform.localPosition, pos, ref velocity, smoothTime);

			return true;
		}

		public void Remove ()
		{
			Destroy (gameObject);
		}

		public virtual int Trigger (int time)
		{
			triggered = true;
			accuracy = GetAccuracy (time);

			if (Duration == 0)
			{ // tap note
				GetComponent<Animator> ().SetTrigger ("Tap");
			} else
				return (int)NoteType.LongStart;

			return accuracy;
		}

		public virtual int Release (int time)
		{
			var offset = time - Timestamp;

			// With Duration 10000, a release at offset 5000 is under 6000 and misses, while one at
			// 7000 keeps the stored accuracy.
			if (offset < Duration * LONG_NOTE_VALID_RATIO)
				return NoteAccuracy.MISSED;

			return accuracy;
		}

		protected virtual int GetAccuracy (int time)
		{
			var offset = Mathf.Abs (time - Timestamp);

			if (offset < NoteAccuracy.PERFECT)
				return NoteAccuracy.PERFECT;
			if (offset < NoteAccuracy.GREAT)
				return NoteAccuracy.GREAT;
			if (offset < NoteAccuracy.GOOD)
				return NoteAccuracy.GOOD;
			return NoteAccuracy.MISSED;
		}

		public virtual bool isTappable (int time)
		{
			if (triggered || time < (Timestamp - NoteAccuracy.GOOD))
				return false;

			return true;
		}

		public virtual bool isLongNote ()
		{
			return Duration > 0;
		}

		public bool isValid (int time)
		{
			return (time <= Timestamp + Duration + NoteAccuracy.GOOD);
		}

		public virtual bool isMissed (int time)
		{
			// Setting triggered means each note reports a miss at most once and accepts no later
			// taps.
			if (!triggered && time > Timestamp + NoteAccuracy.GOOD) {
				triggered = true;
				return true;
			}

			return false;
		}
	}
}
