/*
 * Writes the score and toy progress into two Text fields and turns button clicks into named
 * OnButtonClick events.
 */
namespace Pelvazo.Rhythm
{
    using UnityEngine;
    using UnityEngine.UI;

    public class RhythmUI : MonoBehaviour
    {
        public Text ToyScoreText;
        public Text ScoreText;

        private int MaxToyScore;

        public void SetScore(int score)
        {
            this.ScoreText.text = score.ToString();
        }

        public void SetToyScore(int score)
        {
            // Shows the count over the target, for example 3/10; the target stays 0 until
            // SetMaxToyScore runs.
            this.ToyScoreText.text = string.Concat(score, "/", MaxToyScore);
        }

        public void SetMaxToyScore(int score)
        {
            this.MaxToyScore = score;
        }

        public void ClickButton(string buttonName)
        {
            if (OnButtonClick != null) OnButtonClick(buttonName);
        }

        public event ButtonClickHandler OnButtonClick;
        public delegate void ButtonClickHandler(string buttonName);
    }
}
