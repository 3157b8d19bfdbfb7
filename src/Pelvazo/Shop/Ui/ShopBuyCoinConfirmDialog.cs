/*
 * Purchase confirmation: Create stores the coin, Start shows it in uiCoin, and OnYes closes the
 * dialog and then calls onYes; OnNo only closes it.
 */
using UnityEngine;
using Pelvazo.Common.Ui;

namespace Pelvazo.Shop.Ui
{
    // 課金確認ダイアログ
    public class ShopBuyCoinConfirmDialog : UiDialog
    {
        private PurchaseCoin coin;
        public UiCoin uiCoin;
        public System.Action onYes;
        public static ShopBuyCoinConfirmDialog Create(PurchaseCoin coin)
        {
            var prefab = Resources.Load<ShopBuyCoinConfirmDialog>("ShopBuyCoinConfirmDialog");
            var dialog = Instantiate(prefab);
            dialog.coin = coin;
            return dialog;
        }

        /// <summary>
        /// coin must be set through Create before the first frame, since it is read here.
        /// </summary>
        private void Start()
        {
            uiCoin.SetPurchaseCoin(coin);
        }

        public void OnYes()
        {
            // Dismiss runs before onYes, so a dismiss handler fires before the purchase starts.
            Dismiss();
            if( onYes != null ){
                onYes();
            }
        }

        public void OnNo()
        {
            Dismiss();
        }
    }
}
