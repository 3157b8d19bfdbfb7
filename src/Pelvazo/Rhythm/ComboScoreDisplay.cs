/*
 * Shows a combo count as up to three sprite digits, shifts the digit container left when fewer
 * digits are shown, and fires an animator trigger, ignoring scores of one or less.
 */
using UnityEngine;

namespace Pelvazo.Rhythm
{
    public class ComboScoreDisplay : MonoBehaviour
    {
        public Transform numberContainer;
        public SpriteRenderer digit1;
        public SpriteRenderer digit2;
        public SpriteRenderer digit3;
        public Sprite[] numberSprites;

        private Animator animator;

        private Vector3 oneDigitPosition = Vector3.left * 1.2f;
        private Vector3 twoDigitsPosition = Vector3.left * 0.6f;

        private void Start()
        {
            // SetScore relies on this lookup, so calling it before Start runs leaves animator
            // null.
            animator = GetComponent<Animator>();
        }

        public void SetScore(int score)
        {
            // A score of zero or one changes nothing on screen.
            if (score <= 1)
                return;

            // For example, 45 gives null, 4, 5. Scores of 1000 or more keep only their last three
            // digits.
            digit1.sprite = score >= 100 ? numberSprites[(score / 100) % 10] : null;
            digit2.sprite = score >= 10 ? numberSprites[(score / 10) % 10] : null;
            digit3.sprite = numberSprites[(score) % 10];

            if (score < 10)
            {
                numberContainer.localPosition = oneDigitPosition;
            }
            else if (score < 100)
            {
                numberContainer.localPosition = twoDigitsPosition;
            }
            else
            {
                numberContainer.localPosition = Vector3.zero;
            }

            animator.SetTrigger("setScore");
        }
    }
}
