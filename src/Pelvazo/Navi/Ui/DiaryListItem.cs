/*
 * One cell in the diary grid, which shows a memo's thumbnail and opens its detail dialog when
 * tapped. SetMemo reads the thumbnail from DiaryListPanel.asset, so the panel's bundle must be
 * loaded first.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Ui;

namespace Pelvazo.Navi.Ui
{
    public class DiaryListItem : MonoBehaviour
    {

        public Image empty;

        public Image image;

        Button button;
        Memo memo;

        void Awake()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(OnClick);
        }

        public void SetMemo(Memo memo)
        {
            this.memo = memo;
            image.sprite = DiaryListPanel.asset.LoadSprite(string.Format("memo_thumb_{0:D3}", memo.no));
            // The thumbnail shows only for an owned memo whose sprite was found; an unowned memo
            // also gets a button that can't be pressed.
            image.enabled = memo.have && image.sprite != null;
            button.interactable = memo.have;
        }

        public void OnClick()
        {
            DiaryDetailDialog.Create(memo).Show();
        }
    }
}
