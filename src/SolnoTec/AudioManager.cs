using UnityEngine;

namespace SolnoTec
{
    /// <summary>
    /// The puzzle and rhythm audio player: background music as an intro played once and then a
    /// loop, and one-shot sound effects. Volumes are 0 to 1; a toggle switches between 0 and 1.
    /// </summary>
    public class AudioManager : MonoBehaviour
    {
        public AudioSource musicIntro;
        public AudioSource musicLoop;
        private AudioSource sfx;

        public float CurrentBGMVolume { get; private set; }
        public float CurrentSFXVolume { get; private set; }

        void Awake()
        {
            musicIntro = gameObject.AddComponent<AudioSource>();
            musicLoop = gameObject.AddComponent<AudioSource>();
            musicLoop.loop = true;
            sfx = gameObject.AddComponent<AudioSource>();
            CurrentBGMVolume = 1f;
            CurrentSFXVolume = 1f;
        }

        /// <summary>
        /// Without an intro the loop starts at once; otherwise it starts when the intro ends.
        /// </summary>
        public void PlayBGM(AudioClip intro, AudioClip loop)
        {
            musicIntro.Stop();
            musicLoop.Stop();
            musicIntro.clip = intro;
            musicLoop.clip = loop;
            SetBGMVolume(CurrentBGMVolume);
            if (intro != null)
            {
                musicIntro.Play();
                musicLoop.PlayDelayed(intro.length);
            }
            else
            {
                musicLoop.Play();
            }
        }

        public void PlaySFX(string resourcesPath)
        {
            PlaySFX(Resources.Load<AudioClip>(resourcesPath));
        }

        public void PlaySFX(AudioClip clip)
        {
            if (clip == null)
                return;
            sfx.volume = CurrentSFXVolume;
            sfx.PlayOneShot(clip);
        }

        /// <summary>
        /// Sets the playing volume only; the user's setting stays in CurrentBGMVolume.
        /// </summary>
        public void SetBGMVolume(float volume)
        {
            musicIntro.volume = volume;
            musicLoop.volume = volume;
        }

        public void ToggleBGM(bool on)
        {
            CurrentBGMVolume = on ? 1f : 0f;
            SetBGMVolume(CurrentBGMVolume);
        }

        public void ToggleSFX(bool on)
        {
            CurrentSFXVolume = on ? 1f : 0f;
        }

        public bool HasBGM()
        {
            return musicLoop.clip != null;
        }

        public void ResumeBGM()
        {
            if (!musicIntro.isPlaying && !musicLoop.isPlaying)
                musicLoop.Play();
        }
    }
}
