/*
 * One-off offer to buy a single coin pack. Create stores the coin; Start sets up the purchase
 * manager with no item list, labels the button with the price and logs the screen. OnBuyCoin
 * starts the purchase, and OnPurchaseFinished closes the dialog and marks it bought. OnDestroy
 * then broadcasts the dismissal when bought and otherwise sends the user into the age check and
 * coin list flow.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Ui;
using SolnoTec;

namespace Pelvazo.Shop.Ui
{
    public class ShopBuyJustOnceCoinDialog : UiDialog
    {
        private OpenIABManager iabManager;
        private PurchaseCoin coin;
        /// <summary>
        /// Read by OnDestroy to choose between broadcasting and opening the shop.
        /// </summary>
        private bool isBought = false;

        [SerializeField]
        private Text textCoinFrom;
        [SerializeField]
        private Text textCoinTo;
        [SerializeField]
        private Text textButtonTitle;
        
        private bool isBuyProcessing = false;

        public static ShopBuyJustOnceCoinDialog Create(PurchaseCoin coin)
        {
            var prefab = Resources.Load<ShopBuyJustOnceCoinDialog>("ShopBuyJustOnceCoinDialog");
            var dialog = Instantiate(prefab);
            dialog.coin = coin;

            return dialog;
        }

        void Start()
        {
            iabManager = GetComponent<OpenIABManager>();
            iabManager.onPurchaseFinished = OnPurchaseFinished;
            // Passes null instead of server items, unlike CoinListDialog.
            iabManager.Initialize(null);
            // Prints the raw price after the yen sign, without digit grouping.
            textButtonTitle.text = "¥" + coin.price + "で購入する";

            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtDisplayName("ShopBuyJustOnceCoinDialog");
        }
        

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (isBought) {
                Messenger.Broadcast("onCoinListDialogDismissed");
            } else {
                // Closing without buying falls through to the regular shop.
                ShopAgeConfirmDialog.Create().Show();
            }
        }

        public void OnBuyCoin()
        {
            Debug.Log(" ### ON BUY COIN ");
            SingletonMonoBehaviour<LoadingView>.Instance.Show(new LoadingView.Option() { type = LoadingView.Option.LoadingType.NOW_LOADING, color = new Color(0.0f, 0.0f, 0.0f, 0.5f), autoHide = false});
            iabManager.PurchaseCoin(coin);
            isBuyProcessing = true;
        }

        private void OnPurchaseFinished(bool success)
        {
            // Only a purchase started by this dialog is handled; a callback with no purchase in
            // progress is ignored.
            if (isBuyProcessing) {
                SingletonMonoBehaviour<LoadingView>.Instance.Hide();
                isBuyProcessing = false;
                Dismiss();
                // Set whatever success reports.
                isBought = true;
            }
        }
    }
}
