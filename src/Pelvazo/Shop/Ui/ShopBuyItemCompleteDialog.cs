/*
 * Loads and instantiates the item-purchase-complete dialog prefab.
 */
using UnityEngine;
using Pelvazo.Common.Ui;

namespace Pelvazo.Shop.Ui
{
    public class ShopBuyItemCompleteDialog : UiDialog
    {
        public static ShopBuyItemCompleteDialog Create()
        {
            var prefab = Resources.Load<ShopBuyItemCompleteDialog>("ShopBuyItemCompleteDialog");
            return Instantiate(prefab);
        }
    }
}
