/*
 * Asks a parent to approve a monthly pay limit. Create stores the limit and logs the screen; Yes
 * saves it and opens the coin list, while No closes without changing it.
 */
using UnityEngine;
using Pelvazo.Common.Ui;

namespace Pelvazo.Shop.Ui
{
    public class ShopParentConsentDialog : UiDialog
    {
        private int maxPay;

        /// <summary>
        /// Ages 16 and 15 on the age prompt pass 20000 and 5000.
        /// </summary>
        public static ShopParentConsentDialog Create(int maxPay)
        {
            var prefab = Resources.Load<ShopParentConsentDialog>("ShopParentConsentDialog");
            var dialog = Instantiate(prefab);
            dialog.maxPay = maxPay;
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtDisplayName("ShopParentConsentDialog");
            return dialog;
        }

        public void OnYes()
        {
            // The limit is saved only here, before CoinListDialog checks it against purchases.
            UserInfo.SetMaxPay(maxPay);
            Dismiss();
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("ShopParentConsentDialog",
                AdjustManager.EventTapName.yes, null);
            CoinListDialog.Create().Show();
        }

        public void OnNo()
        {
            Dismiss();
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("ShopParentConsentDialog",
                AdjustManager.EventTapName.no, null);
        }
    }
}
