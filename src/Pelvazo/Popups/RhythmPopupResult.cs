/*
 * Rhythm result popup that shows the score and high score through write-only properties. Once
 * opened, it passes NbStars to the Stars parameter of the Box child's Animator.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Popups
{
    public class RhythmPopupResult : PopupDefault
    {
        Animator animator;
        [SerializeField]
        Text textScore;
        [SerializeField]
        Text textHighScore;

        /// <summary>
        /// If the Box child or its Animator is missing, no open handler is added and the star count
        /// is never passed on.
        /// </summary>
        public new void Start()
        {
            Transform boxTransform = transform.Find("Box");
            if (boxTransform == null)
            {
                Debug.LogWarning("Unable to find star animator containing GameObject");
                return;
            }

            animator = boxTransform.GetComponent<Animator>();
            if (animator == null)
            {
                Debug.LogWarning("Unable to find star animator");
                return;
            }

            OnOpen += (sender, e) =>
            {
                // NbStars is read at open time, so it can be set at any point before the popup
                // opens.
                animator.SetInteger("Stars", NbStars);
            };
        }

        public int NbStars { get; set; }
        public int HighStore
        {
            set
            {
                this.textHighScore.text = value.ToString();
            }
        }

        public int Score
        {
            set
            {
                this.textScore.text = value.ToString();
            }
        }
    }
}
