/*
 * Entry point to coin buying. Create opens the coin list when the stored pay limit is positive and
 * the age prompt otherwise. The age buttons either remove the limit or hand off to parent consent
 * with a 20000 or 5000 limit. Dismiss fires OnDismiss before closing.
 */
using UnityEngine;
using Pelvazo.Common.Ui;

namespace Pelvazo.Shop.Ui
{
    public class ShopAgeConfirmDialog : UiDialog
    {

        public System.Action OnDismiss;
        /// <summary>
        /// Returns UiDialog because it may return either a CoinListDialog or an age prompt; the
        /// caller must Show it.
        /// </summary>
        public static UiDialog Create()
        {
            // 年齢制限をなしにする（一時的な処理）
            UserInfo.SetMaxPay(int.MaxValue);

            int maxPay = UserInfo.GetMaxPay();


            UiDialog dialog = null;
            // A positive limit means purchases are allowed; zero or less loads the age prompt
            // prefab instead.
            if (maxPay > 0) {
                // 保護者の同意済みならば、課金に進む
                dialog = CoinListDialog.Create();
            } else {
                // 保護者の同意が必要であるならば、年齢確認と課金を制限する
                var prefab = Resources.Load<ShopAgeConfirmDialog>("ShopAgeConfirmDialog");
                dialog = Instantiate(prefab);
                SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtDisplayName("ShopAgeConfirmDialog");
            }

            return dialog;
        }

        public void OnAge20()
        {
            // The top age choice stores int.MaxValue, so there is no monthly cap, and goes
            // straight to the list.
            UserInfo.SetMaxPay(int.MaxValue);

            Dismiss();
            CoinListDialog.Create().Show();

            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("ShopAgeConfirmDialog",
                AdjustManager.EventTapName.yes, "20");
        }

        public void OnAge16()
        {
            Dismiss();
            // The limit is only stored if the parent consent dialog's Yes is pressed.
            ShopParentConsentDialog.Create(20000).Show();

            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("ShopAgeConfirmDialog",
                AdjustManager.EventTapName.yes, "16");
        }

        public void OnAge15()
        {
            Dismiss();
            ShopParentConsentDialog.Create(5000).Show();

            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("ShopAgeConfirmDialog",
                AdjustManager.EventTapName.yes, "15");
        }

        public override void Dismiss()
        {
            // The callback runs before base.Dismiss, so listeners still see the dialog open.
            if( OnDismiss != null ){
                OnDismiss();
            }
            base.Dismiss();
        }
    
    }
}
