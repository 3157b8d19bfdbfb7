/*
 * Shows one diary memo in a dialog with its number, picture, name and description. Create
 * instantiates the Resources prefab and stores the Memo. Start runs as a coroutine: it sets the
 * number, downloads the picture for that memo, then fills the texts.
 */
using UnityEngine;
using Pelvazo.Common.Ui;
using System.Collections;
using UnityEngine.UI;

namespace Pelvazo.Navi.Ui
{
    public class DiaryDetailDialog : UiDialog
    {
        [SerializeField]
        Text no;

        [SerializeField]
        Text name;

        [SerializeField]
        Text descr;

        [SerializeField]
        Image image;

        Memo memo;

        public static DiaryDetailDialog Create(Memo memo)
        {
            var prefab = Resources.Load<DiaryDetailDialog>("DiaryDetailDialog");
            var instance = Instantiate(prefab);
            instance.memo = memo;
            return instance;
        }
        IEnumerator Start()
        {
            // D3 pads the number to three digits, so memo 7 shows as No.007; the same padding
            // builds the image file name.
            this.no.text = string.Format("No.{0:D3}", memo.no);
            var url = string.Format("{0}://{1}/navi/memo/memo_img_{2:D3}.png", "https", "media-host.example", memo.no);
            Debug.Log("url : " + url);
            var www = new WWW(url);
            // The coroutine resumes here only after the download completes, so name and
            // description are set after the picture.
            yield return www;
            // The sprite takes a fixed 499 by 499 region from the downloaded texture, with its
            // pivot at the bottom-left corner.
            this.image.sprite = Sprite.Create(www.textureNonReadable, new Rect(0, 0, 499, 499), Vector2.zero);
            www.Dispose();
            if (this.image.sprite == null)
            {
                this.image.enabled = false;
            }
            this.name.text = memo.name;
            this.descr.text = memo.descr;
        }
    }
}
