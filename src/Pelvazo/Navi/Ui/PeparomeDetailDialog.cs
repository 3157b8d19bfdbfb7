/*
 * Detail dialog for one Papemero entry. Create stores the entry. Start runs as a coroutine that
 * downloads the entry's picture by number and builds a sprite from it, then fills name, home,
 * part, question and answer.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Ui;
using System.Collections;

namespace Pelvazo.Navi.Ui
{
    public class PeparomeDetailDialog : UiDialog
    {

        [SerializeField]
        Text name;

        [SerializeField]
        Text home;
        [SerializeField]
        Text part;
        [SerializeField]
        Text title;
        [SerializeField]
        Text descr;

        [SerializeField]
        Image image;

        Papemero pape;

        public static PeparomeDetailDialog Create(Papemero pape)
        {
            var prefab = Resources.Load<PeparomeDetailDialog>("PeparomeDetailDialog");
            var instance = Instantiate(prefab);
            instance.pape = pape;
            return instance;
        }
        IEnumerator Start()
        {

            // The number is padded to three digits, so entry 12 requests pape_img_012.png.
            var url = string.Format("{0}://{1}/navi/pape/pape_img_{2:D3}.png", "https", "media-host.example", pape.no);
            Debug.Log("url : " + url);
            var www = new WWW(url);
            yield return www;
            // A fixed 499 by 499 region from the texture's bottom-left origin becomes the sprite,
            // pivoted at its bottom-left corner.
            this.image.sprite = Sprite.Create(
                www.textureNonReadable,
                new Rect(0, 0, 499, 499),
                Vector2.zero);
            www.Dispose();
            this.name.text = pape.name;
            this.home.text = pape.home;
            this.part.text = pape.part;
            // The question goes into the title field and the answer into the description field.
            this.title.text = pape.question;
            this.descr.text = pape.answer;
        }
    }
}
