/*
 * Plays StarSound as a sound effect through the shared AudioManager as soon as the star object
 * starts.
 */
using Pelvazo.Common.Audio;
using UnityEngine;
namespace Pelvazo.Popups
{
    public class GamePopupResultStar : MonoBehaviour
    {
        public AudioClip StarSound;
        [Range(0, 1)]
        public float BgmVolumnWhenPlaySFX = 0.3f;
        public void Start()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE(StarSound);
        }
    }

}
