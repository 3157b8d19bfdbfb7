/*
 * Loads and instantiates the purchase-complete dialog prefab and stores the given coin on it.
 */
using UnityEngine;
using Pelvazo.Common.Ui;

namespace Pelvazo.Shop.Ui
{
    // 課金完了ダイアログ
    public class ShopBuyCoinCompleteDialog : UiDialog
    {
        private PurchaseCoin coin;
        public static ShopBuyCoinCompleteDialog Create(PurchaseCoin coin)
        {
            var prefab = Resources.Load<ShopBuyCoinCompleteDialog>("ShopBuyCoinCompleteDialog");
            var dialog = Instantiate(prefab);
            dialog.coin = coin;
            return dialog;
        }
    }
}
