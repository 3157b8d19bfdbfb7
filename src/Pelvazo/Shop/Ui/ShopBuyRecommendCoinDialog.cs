/*
 * Offers the coin pack with item id 900001. Create returns null when that coin is unknown to
 * OpenIABManager, so callers must check the result. Buying follows the same loading-overlay and
 * flag pattern as the other purchase dialogs. On destroy, the isToCoinList flag decides between
 * the shop flow and a dismissal broadcast.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Ui;

namespace Pelvazo.Shop.Ui
{
    public class ShopBuyRecommendCoinDialog : UiDialog
    {
        public const string RecommendItemId = "900001";

        private OpenIABManager iabManager;
        private PurchaseCoin coin;
        /// <summary>
        /// Set only by OnToCoinList; OnDestroy reads it.
        /// </summary>
        private bool isToCoinList = false;

        [SerializeField]
        private Text textButtonTitle;
        
        
        
        private bool isBuyProcessing = false;

        /// <summary>
        /// Returns null when GetCoin finds no coin for RecommendItemId, so no dialog is created.
        /// </summary>
        public static ShopBuyRecommendCoinDialog Create()
        {
            var recommemd = OpenIABManager.GetCoin(RecommendItemId);
            if (recommemd != null) {
                var prefab = Resources.Load<ShopBuyRecommendCoinDialog>("ShopBuyRecommendCoinDialog");
                var dialog = Instantiate(prefab);
                dialog.coin = recommemd;

                return dialog;
            }
            return null;
        }

        void Start()
        {
            iabManager = GetComponent<OpenIABManager>();
            iabManager.onPurchaseFinished = OnPurchaseFinished;
            iabManager.Initialize(null);
            textButtonTitle.text = "¥" + coin.price + "で購入する";
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtDisplayName("ShopBuyRecommendCoinDialog");
        }
        

        protected override void OnDestroy()
        {
            base.OnDestroy();

            // Going to the coin list opens the age check flow, and any other close, a purchase
            // included, broadcasts the dismissal.
            if (isToCoinList) {
                ShopAgeConfirmDialog.Create().Show();
            } else {
                Messenger.Broadcast("onCoinListDialogDismissed");
            }
        }

        public void OnToCoinList()
        {
            isToCoinList = true;
            Dismiss();
        }

        public void OnBuyCoin()
        {
            Debug.Log(" ### ON BUY COIN ");
            SingletonMonoBehaviour<LoadingView>.Instance.Show(new LoadingView.Option() { type = LoadingView.Option.LoadingType.NOW_LOADING, color = new Color(0.0f, 0.0f, 0.0f, 0.5f), autoHide = false});
            iabManager.PurchaseCoin(coin);
            isBuyProcessing = true;
        }

        /// <summary>
        /// The success flag is ignored; the dialog closes either way once a purchase it started
        /// reports back.
        /// </summary>
        private void OnPurchaseFinished(bool success)
        {
            if (isBuyProcessing) {
                SingletonMonoBehaviour<LoadingView>.Instance.Hide();
                isBuyProcessing = false;
                Dismiss();
            }
        }
    }
}
