/*
 * Dialog showing one mate: a description plus five images. Their sprites come from
 * FriendListPanel.asset, keyed by the mate id padded to three digits, so id 5 gives mate_img_005.
 * Create stores the Mate before Start runs, and each image whose sprite can't be found is disabled
 * rather than shown empty.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Ui;

namespace Pelvazo.Navi.Ui
{
    public class FriendDetailDialog : UiDialog
    {

        [SerializeField]
        Image imageBG;

        [SerializeField]
        Image image;

        [SerializeField]
        Image imageSDBG;

        [SerializeField]
        Image imageSD;

        [SerializeField]
        Image imageName;

        [SerializeField]
        Text textDetai;

        Mate data;

        public static FriendDetailDialog Create(Mate mate)
        {
            var prefab = Resources.Load<FriendDetailDialog>("FriendDetailDialog");
            var instance = Instantiate(prefab);
            instance.data = mate;
            return instance;
        }
        void Start()
        {
            this.textDetai.text = data.descr;

            // When a sprite is found, it is resized to its native pixel size so the layout follows
            // the art.
            imageBG.sprite = FriendListPanel.asset.LoadSprite(string.Format("mate_bg_{0:D3}", data.id));
            if (imageBG.sprite == null)
            {
                imageBG.enabled = false;
            }
            else
            {
                imageBG.SetNativeSize();
            }
            image.sprite = FriendListPanel.asset.LoadSprite(string.Format("mate_img_{0:D3}", data.id));
            if (image.sprite == null)
            {
                image.enabled = false;
            }
            else
            {
                image.SetNativeSize();
            }

            imageSDBG.sprite = FriendListPanel.asset.LoadSprite(string.Format("mate_sdbg_{0:D3}", data.id));
            if (imageSDBG.sprite == null)
            {
                imageSDBG.enabled = false;
            }
            else
            {
                imageSDBG.SetNativeSize();
            }
            // Unlike the other four images, the small image keeps its prefab size when its sprite
            // is found.
            imageSD.sprite = FriendListPanel.asset.LoadSprite(string.Format("mate_mini_{0:D3}", data.id));
            if (imageSD.sprite == null)
            {
                imageSD.enabled = false;
            }

            imageName.sprite = FriendListPanel.asset.LoadSprite(string.Format("mate_name_{0:D3}", data.id));
            if (imageName.sprite == null)
            {
                imageName.enabled = false;
            }
            else
            {
                imageName.SetNativeSize();
            }
        }
    }
}
