/*
 * Rhythm stage popup that lets the player pick a difficulty and returns its index in Data on
 * accept. The second option, index 1, is preselected.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Map.Logic;

namespace Pelvazo.Popups
{
    public class MapPopupRhythm : MapPopup
    {
        int selectedDifficultyNum;

        public override void SetInfo(StageLogic stage)
        {
            base.SetInfo(stage);
            ButtonSelectDifficulty(1);
        }

        /// <summary>
        /// Resets every Image under Box/DifficultySelector to white, then turns the child at num
        /// gray. num must be a valid child index, or GetChild throws.
        /// </summary>
        public void ButtonSelectDifficulty(int num)
        {
            selectedDifficultyNum = num;

            Transform selector = this.transform.Find("Box/DifficultySelector");

            Image[] imgs = selector.GetComponentsInChildren<Image>();

            foreach (Image img in imgs)
            {
                img.color = Color.white;
            }

            Image activeImg = selector.GetChild(num).GetComponent<Image>();
            if (activeImg != null)
            {
                activeImg.color = Color.gray;
            }
        }

        public override void ButtonAcceptWithData()
        {
            Data = selectedDifficultyNum;
            base.ButtonAcceptWithData();
        }
    }
}
