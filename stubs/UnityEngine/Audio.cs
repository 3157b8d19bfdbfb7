// Stand-in for UnityEngine.AudioClip and AudioSource: no sound, but playback position advances with game time.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		/// <summary>A blank placeholder has no samples, so it ends at once unless a caller or data gives a length.</summary>
		public int samples { get; set; }
		public int frequency { get; set; } = 44100;
		public float length { get { return (float)samples / frequency; } set { samples = (int)System.Math.Round(value * frequency); } }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) { return new AudioClip { name = name, samples = lengthSamples, frequency = frequency }; }
	}

	public class AudioSource : Behaviour
	{
		static readonly List<AudioSource> live = new List<AudioSource>();

		static AudioSource()
		{
			EngineLoop.Tick += Advance;
			EngineLoop.Resetting += live.Clear;
		}

		AudioClip m_clip;
		float m_time, delay, oneShotLeft;
		bool playing;

		public float volume { get; set; } = 1;
		public bool loop { get; set; }

		/// <summary>The last clip given to PlayOneShot (readable by a run or test).</summary>
		public AudioClip lastOneShot { get; private set; }

		public AudioClip clip { get { return m_clip; } set { if (!ReferenceEquals(value, m_clip)) { m_clip = value; playing = false; m_time = 0; } } }

		public bool isPlaying { get { return playing || oneShotLeft > 0; } }

		public float time
		{
			get { return m_time; }
			set { m_time = m_clip == null ? 0 : Mathf.Clamp(value, 0, m_clip.length); }
		}

		public int timeSamples
		{
			get { return m_clip == null ? 0 : (int)(m_time * m_clip.frequency); }
			set { time = m_clip == null ? 0 : (float)value / m_clip.frequency; }
		}

		/// <summary>Plays from time (0 after Stop or the clip's end; a time set before Play is kept), or restarts a playing source.</summary>
		public void Play() { PlayDelayed(0); }

		public void PlayDelayed(float delay)
		{
			if (m_clip == null) return;
			if (playing) m_time = 0;
			playing = true; this.delay = delay;
			Track();
		}

		public void Stop() { playing = false; m_time = 0; delay = 0; oneShotLeft = 0; }
		public void Pause() { playing = false; }

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null) return;
			lastOneShot = clip;
			oneShotLeft = Mathf.Max(oneShotLeft, clip.length);
			Track();
		}

		void Track() { if (!live.Contains(this)) live.Add(this); }

		static void Advance()
		{
			var dt = Time.deltaTime;
			foreach (var s in live.ToArray())
			{
				if (s == null) { live.Remove(s); continue; }
				if (!s.isActiveAndEnabled) continue;
				if (s.oneShotLeft > 0) s.oneShotLeft -= dt;
				if (s.playing)
				{
					var step = dt;
					if (s.delay > 0) { s.delay -= dt; if (s.delay > 0) continue; step = -s.delay; s.delay = 0; }
					var len = s.m_clip == null ? 0 : s.m_clip.length;
					s.m_time += step;
					if (s.m_time >= len)
					{
						if (s.loop && len > 0) s.m_time %= len;
						else { s.playing = false; s.m_time = 0; }
					}
				}
				if (!s.playing && s.oneShotLeft <= 0) live.Remove(s);
			}
		}
	}
}
