/*
 * One input lane. Init places it on the x axis, and TapStart and TapEnd track which single finger
 * holds it and raise OnTapStart and OnTapEnd. The explosion methods spawn effect prefabs at the
 * lane's position. RhythmManager subscribes to both events to stamp press and release times.
 */
namespace Pelvazo.Rhythm
{
    using UnityEngine;

    public class Track : MonoBehaviour
    {
        public float x;
        public int id;
        public GameObject bubbleExplosion;
        public GameObject noteExplosionPrefab;
        public GameObject toyExplosionPrefab;

        /// <summary>
        /// A lane holds one finger at a time; touchId names that finger and only matters while
        /// isPressed is true.
        /// </summary>
        private bool isPressed;
        private int touchId;
        public ParticleSystem particles;
        /// <summary>
        /// Takes the ParticleSystem on this object and stops it; RhythmManager plays it while a
        /// long note is held.
        /// </summary>
        private void Start()
        {
            particles = GetComponent<ParticleSystem>();
            particles.Stop();
        }
        public void Init(int trackId, int trackCount)
        {
            this.id = trackId;
            this.isPressed = false;
            this.touchId = 0;
            this.x = 0;
            if (trackCount > 1)
            {
                // Spreads lanes evenly from x = -3 to 3: two tracks sit at -3 and 3, and three sit
                // at -3, 0 and 3. A single track keeps x at 0 and stays where it was spawned.
                this.x = 3 * (trackId * 2.0f / (trackCount - 1) - 1);
                this.transform.localPosition = Vector3.right * this.x;
            }
        }

        public void TapStart(int fingerId)
        {
            // Further presses while held are ignored, even from another finger.
            if (isPressed)
            {
                return;
            }

            this.isPressed = true;
            this.touchId = fingerId;

            if (OnTapStart != null)
            {
                OnTapStart();
            }
        }

        public void TapEnd(int fingerId)
        {
            // An end from any other finger is ignored.
            if (!isPressed || this.touchId != fingerId)
            {
                return;
            }

            this.isPressed = false;

            if (OnTapEnd != null)
            {
                OnTapEnd();
            }
        }

        public void AddBubbleExplosion()
        {
            Instantiate(this.bubbleExplosion, this.transform.position, Quaternion.identity);
        }

        public void NoteBubbleExplosion()
        {
            Instantiate(this.noteExplosionPrefab, transform.position, Quaternion.identity);
        }

        public void ToyBubbleExplosion(Sprite sprite)
        {
            var explosion = Instantiate(toyExplosionPrefab, transform.position, Quaternion.identity);
            // The toy explosion prefab must carry a ToyGetAnimation to take the sprite.
            var anim = explosion.GetComponent<ToyGetAnimation>();
            anim.SetToySprite(sprite);
        }

        public event TapStartHandler OnTapStart;
        public event TapEndHandler OnTapEnd;

        public delegate void TapStartHandler();
        public delegate void TapEndHandler();
    }
}
