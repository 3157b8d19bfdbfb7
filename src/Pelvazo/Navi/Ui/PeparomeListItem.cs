/*
 * One cell in the Papemero grid. It shows the thumbnail from PeparomeListPanel.asset for owned
 * entries and opens the detail dialog on tap. The panel's bundle must be loaded before SetPapemero
 * runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Ui;

namespace Pelvazo.Navi.Ui
{
    public class PeparomeListItem : MonoBehaviour
    {

        public Image empty;

        public Image image;

        Button button;
        Papemero pape;

        void Awake()
        {
            button = GetComponent<Button>();
            button.onClick.AddListener(OnClick);
        }

        public void SetPapemero(Papemero pape)
        {
            this.pape = pape;
            image.sprite = PeparomeListPanel.asset.LoadSprite(string.Format("pape_thumb_{0:D3}", pape.no));
            // An unowned entry or a missing thumbnail hides the image; only owned entries can be
            // tapped.
            image.enabled = pape.have && image.sprite != null;
            button.interactable = pape.have;
        }

        public void OnClick()
        {
            PeparomeDetailDialog.Create(pape).Show();
        }
    }
}
