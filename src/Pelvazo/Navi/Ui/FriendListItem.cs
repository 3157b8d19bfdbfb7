/*
 * One cell in the mate grid. It swaps its placeholder and button sprites from serialized arrays
 * indexed by mate id, and opens the mate's detail dialog when tapped.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Ui;

namespace Pelvazo.Navi.Ui
{
    public class FriendListItem : MonoBehaviour
    {

        public Image empty;

        public Image imageBtn;
        [SerializeField]
        Sprite[] imgEmptys;
        [SerializeField]
        Sprite[] imgImages;

        Button button;
        Mate mate;

        void Awake()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(OnClick);
        }

        public void SetMate(Mate mate)
        {
            this.mate = mate;
            
            button.interactable = mate.have;

            // Ids are one-based here, so id 3 maps to index 2. Sprites change only when the index
            // is above zero and within both arrays; otherwise the prefab's sprites stay.
            var index = mate.id - 1;
            if (index > 0 && imgEmptys.Length > index && imgImages.Length > index)
            {
                empty.sprite = imgEmptys[index];
                imageBtn.sprite = imgImages[index];
            }
            // An unowned mate keeps only the empty sprite and a disabled button.
            imageBtn.enabled = mate.have;
        }

        public void OnClick()
        {
            FriendDetailDialog.Create(mate).Show();
        }
    }
}
