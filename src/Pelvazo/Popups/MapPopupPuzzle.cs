/*
 * Puzzle stage popup that lets the player pick a character and returns its index in Data on
 * accept. The first character is preselected.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Map.Logic;

namespace Pelvazo.Popups
{
    public class MapPopupPuzzle : MapPopup
    {
        int selectedCharacterNum;

        public override void SetInfo(StageLogic stage)
        {
            base.SetInfo(stage);
            ButtonSelectCharacter(0);
        }

        /// <summary>
        /// Every Image under Box/CharacterSelector turns black, then the child at num turns gray to
        /// mark it. num must be a valid child index, or GetChild throws.
        /// </summary>
        public void ButtonSelectCharacter(int num)
        {
            selectedCharacterNum = num;

            Transform selector = this.transform.Find("Box/CharacterSelector");

            Image[] imgs = selector.GetComponentsInChildren<Image>();

            foreach (Image img in imgs)
            {
                img.color = Color.black;
            }

            Image activeImg = selector.GetChild(num).GetComponent<Image>();
            if (activeImg != null)
            {
                activeImg.color = Color.gray;
            }
        }

        public override void ButtonAcceptWithData()
        {
            Data = selectedCharacterNum;
            base.ButtonAcceptWithData();
        }
    }
}
