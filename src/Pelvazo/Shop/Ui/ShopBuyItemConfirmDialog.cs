/*
 * Item purchase confirmation whose Yes closes it and opens the complete dialog, while No only
 * closes it.
 */
using UnityEngine;
using Pelvazo.Common.Ui;

namespace Pelvazo.Shop.Ui
{
    public class ShopBuyItemConfirmDialog : UiDialog
    {
        public static ShopBuyItemConfirmDialog Create()
        {
            var prefab = Resources.Load<ShopBuyItemConfirmDialog>("ShopBuyItemConfirmDialog");
            return Instantiate(prefab);
        }

        public void OnYes()
        {
            Dismiss();
            ShopBuyItemCompleteDialog.Create().Show();
        }

        public void OnNo()
        {
            Dismiss();
        }
    }
}
