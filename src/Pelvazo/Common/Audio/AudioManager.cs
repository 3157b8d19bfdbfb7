/*
 * Plays background music as an optional intro followed by a looping segment on two AudioSources,
 * and plays one-shot sound effects. Volume is the product of a master level and a user setting.
 * PlayBGM fades any playing music to silence over fadeTime with a DOTween tween before it starts
 * the new pair, and stopBGM fades the same way before it stops. Only one fade tween is kept:
 * starting another kills the previous one, so that tween's OnComplete does not run. User volumes
 * persist in PlayerPrefs, while master volumes are reset to 1 when the singleton is set up.
 */
using System;
using UnityEngine;
using DG.Tweening;


namespace Pelvazo.Common.Audio
{
    public class AudioManager : SingletonMonoBehaviour<AudioManager>
    {
        /// <summary>
        /// A static constructor runs once before the type is first used, so the auto-create setting
        /// is in place before any instance access.
        /// </summary>
        static AudioManager() {
            SingletonMonoBehaviour<AudioManager>.SetSingletonAutoCreate ("AudioManager");
        }

        /// <summary>
        /// Missing stored volumes default to 1. Each setter writes the value back to PlayerPrefs
        /// and applies it to the sources at once.
        /// </summary>
        void AwakeSingleton() {
            SetUserVolumeBGM(PlayerPrefs.GetFloat("VOLUME_BGM", 1f));
            SetUserVolumeSE(PlayerPrefs.GetFloat("VOLUME_SE", 1f));
            masterVolumeBgm = 1f;
            masterVolumeSe = 1f;
        }

    
        public AudioSource musicIntro;
        public AudioSource musicLoop;
        public AudioSource se;
        public AudioSource voice;
        /// <summary>
        /// Fade duration in seconds, used for both fade-out paths.
        /// </summary>
        public float fadeTime = 1.5f;

        private float masterVolumeBgm = 1.0f; // マスターボリューム
        private float masterVolumeSe = 1.0f; // マスターボリューム
        private float userVolumeBgm = 1.0f;  // ユーザー設定ボリューム
        private float userVolumeSe = 1.0f;  // ユーザー設定ボリューム

        /// <summary>
        /// Holds the current fade so the next PlayBGM or stop can kill it.
        /// </summary>
        Tweener fadeTweener;
        private AudioClip segmentedLoop;

        /// <summary>
        /// Both sources get the current combined volume before playing, which restores full level
        /// after a fade to 0.
        /// </summary>
        private void PlaySegmentBGM(AudioClip intro, AudioClip loop) {
            segmentedLoop = loop;
            musicIntro.volume = GetVolumeBGM();
            musicIntro.clip = intro;
            musicIntro.loop = false;
            musicLoop.volume = GetVolumeBGM();
            musicLoop.clip = loop;
            musicLoop.loop = true;

            // The loop is scheduled intro.length seconds later so it follows the intro without a
            // gap; for example, a 4.5 s intro makes the loop begin at 4.5 s.
            if (intro != null) { // イントロがあった場合
                musicIntro.Play();
                musicLoop.PlayDelayed(intro.length);
            } else { // イントロがなかった場合
                musicLoop.Play();
            }
        }

        public void PlaySE(AudioClip audioClip) {
            if (audioClip == null) { return; }
            se.PlayOneShot(audioClip);
        }


        [Obsolete("Warning: This uses the Resources folder, use with care")]
        public void PlaySE(string se){
            if (se == null) { return; }
            // Looks the clip up under Sound/ in Resources; a missing clip returns silently.
            AudioClip temp = (AudioClip) Resources.Load("Sound/" + se);
            if (temp == null) { return;	}
            this.se.PlayOneShot (temp);
        }


        /// <summary>
        /// セグメント風再生
        /// </summary>
        /// <param name="start">Start.</param>
        /// <param name="loop">Loop.</param>
        public void PlayBGM(string startFileName, string loopFileName)
        {
            AudioClip start = null;
            AudioClip loop = null;

            // A null name leaves that clip null, and a null start makes PlaySegmentBGM start the
            // loop directly.
            if (startFileName != null)
            {
                start = (AudioClip)Resources.Load("Sound/" + startFileName);
            }
            if (loopFileName != null)
            {
                loop = (AudioClip)Resources.Load("Sound/" + loopFileName);
            }
            
            PlayBGM(start, loop);
        }

        /// <summary>
        /// セグメント風再生
        /// </summary>
        /// <param name="start">Start.</param>
        /// <param name="loop">Loop.</param>
        public void PlayBGM(AudioClip start, AudioClip loop) {


            // Killing the old tween drops its callback, so an earlier pending switch or stop
            // cannot fire after this call.
            if(fadeTweener != null)
            {
                fadeTweener.Kill ();
            }
            
            if (IsPlayingBGM ()) {
                // The tween drives a factor from current volume divided by combined volume down to
                // 0 and multiplies it by the combined volume, so the fade starts at the present
                // level. Example: with combined 0.8 and current 0.4, the factor starts at 0.5 and
                // the volume goes from 0.4 to 0 over fadeTime.
                fadeTweener = DOTween.To(value =>
                                         {
                    float volume = value * GetVolumeBGM();
                    musicIntro.volume = volume;
                    musicLoop.volume = volume;
                },  musicIntro.volume / GetVolumeBGM(),  0,  fadeTime)
                    .OnComplete(() => {
                    // The new pair starts only once the fade has reached 0.
                    PlaySegmentBGM(start, loop);
                });
            } else {
                PlaySegmentBGM (start, loop);
            }
        }


        public void PlayBGM() {

            // Reuses the clips already assigned, fading out and restarting them from the start.
            AudioClip start = musicIntro.clip;
            AudioClip loop = musicLoop.clip;
            PlayBGM (start, loop);
        }
        
        public static void ClearClip() {
            // These static wrappers act only when DoesInstanceExist returns non-null, so calling
            // them before the singleton exists does nothing.
            AudioManager audio = SingletonMonoBehaviour<AudioManager>.DoesInstanceExist ();
            if (audio != null) {
                audio.clearClip ();
            }
        }
        
        void clearClip() {
            musicIntro.clip = null;
            musicLoop.clip = null;
        }

        
        /// <summary>
        /// パブリックなインスタンスを取得しユーザー設定のボリュームのフェードしながら 音楽を停止
        /// </summary>
        public static void StopBGM() {
            AudioManager audio = SingletonMonoBehaviour<AudioManager>.DoesInstanceExist ();
            if (audio != null) {
                audio.stopBGM ();
            }
        }

        /// <summary>
        /// ユーザー設定のボリュームのフェードしながら 音楽を停止
        /// </summary>
        void stopBGM() {
            
            if(fadeTweener != null)
            {
                fadeTweener.Kill ();
            }
            
            if (IsPlayingBGM ()) {
                fadeTweener = DOTween.To(value =>
                                         {
                    float volume = value * GetVolumeBGM();
                    musicIntro.volume = volume;
                    musicLoop.volume = volume;
                },  musicIntro.volume / GetVolumeBGM(),  0,  fadeTime)
                    .OnComplete(() => {
                    // The sources are stopped only after the fade completes, and their clips stay
                    // assigned.
                    musicIntro.Stop();
                    musicLoop.Stop();
                });
            } else {
                // When nothing is playing there is nothing to fade, so both sources stop at once.
                musicIntro.Stop();
                musicLoop.Stop();
            }
        }

        bool IsPlayingBGM()
        {
            return (this.musicIntro.isPlaying || this.musicLoop.isPlaying);
        }

        public static void ResetClip() {
            AudioManager audio = SingletonMonoBehaviour<AudioManager>.DoesInstanceExist ();
            if (audio != null) {
                audio.resetClip ();
            }
        }
        
        void resetClip() {
            musicIntro.clip = musicLoop.clip = null;
        }


        /// <summary>
        /// The value is persisted and applied immediately, and it is combined with the current
        /// master level.
        /// </summary>
        public void SetUserVolumeBGM(float volume) {
            PlayerPrefs.SetFloat("VOLUME_BGM", volume);
            userVolumeBgm = volume;
            ApplyVolumeBGM();
        }

        public void SetUserVolumeSE(float volume) {
            PlayerPrefs.SetFloat("VOLUME_SE", volume);
            userVolumeSe = volume;
            ApplyVolumeSE();
        }

        public float GetUserVolumeBGM() {
            return userVolumeBgm;
        }

        public float GetUserVolumeSE() {
            return userVolumeSe;
        }

        public void SetMasterVolumeBGM(float volume) {
            masterVolumeBgm = volume;
            ApplyVolumeBGM();
        }

        public void SetMasterVolumeSE(float volume) {
            masterVolumeSe = volume;
            ApplyVolumeSE();
        }

        /// <summary>
        /// Both music sources get master × user; for example, 0.5 × 0.8 gives 0.4.
        /// </summary>
        void ApplyVolumeBGM() {
            musicIntro.volume = GetVolumeBGM();
            musicLoop.volume = GetVolumeBGM();
        }

        /// <summary>
        /// PlayOneShot output is scaled by this source volume, so effects follow both levels.
        /// </summary>
        void ApplyVolumeSE() {
            se.volume = masterVolumeSe * userVolumeSe;
        }

        private float GetVolumeBGM() {
            return (masterVolumeBgm) * (userVolumeBgm);
        }

        private float GetVolumeSE() {
            return (masterVolumeSe) * (userVolumeSe);
        }

        public float GetMasterVolumeBGM() {
            return masterVolumeBgm;
        }

        public float GetMasterVolumeSE() {
            return masterVolumeSe;
        }
    }
}
