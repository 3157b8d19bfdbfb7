/*
 * Shows one coin pack's text and price and keeps the pack so tap handlers can read it back.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Shop.Ui
{
    public class UiCoin : MonoBehaviour
    {
        [SerializeField]
        private Text contents;
        [SerializeField]
        private Text price;

        private PurchaseCoin purchaseCoin;

        public void SetPurchaseCoin(PurchaseCoin purchaseCoin)
        {
            this.purchaseCoin = purchaseCoin;
            // The "@n" marker in the text becomes a real line break.
            this.contents.text = purchaseCoin.contents.Replace("@n", "\n");
            // 価格は3桁区切りにする
            this.price.text = "¥" + string.Format("{0:#,#}",purchaseCoin.price);
        }

        public PurchaseCoin GetPurchaseCoin()
        {
            return purchaseCoin;
        }
    }
}
