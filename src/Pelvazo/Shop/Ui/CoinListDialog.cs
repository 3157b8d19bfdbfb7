/*
 * Coin shop list. Start sets the purchase callback and asks the server for the coin list.
 * OnCoinResult loads the answer into OpenIABManager and binds the visible coins to the grid.
 * Tapping a coin checks the coin cap and the pay limit, then opens a confirmation whose Yes starts
 * the purchase. The fields selected and isBuyProcessing link the purchase to whichever handler
 * ends it: OnPurchaseFinished, or the timer in DismissShopBuyCoinConfirmDialog, which reopens a
 * fresh list either way.
 */
using UnityEngine;
using System.Collections.Generic;
using Pelvazo.Common.Ui;
using SolnoTec;

namespace Pelvazo.Shop.Ui
{
    [RequireComponent(typeof(OpenIABEventManager))]
    public class CoinListDialog : UiDialog
    {

        private DataGridScroll dataGrid;
        private List<PurchaseCoin> data;
        private ArrayDataSource<PurchaseCoin> dataSource;
        private OpenIABManager iabManager;
        private PurchaseCoin selected;
        /// <summary>
        /// Set by OnBuyCoin. The first handler that sees it true clears it, so only one of them
        /// hides the loading view and dismisses.
        /// </summary>
        private bool isBuyProcessing = false;

        public static CoinListDialog Create()
        {
            var prefab = Resources.Load<CoinListDialog>("CoinListDialog");
            return Instantiate(prefab);
        }

        void Start()
        {
            iabManager = GetComponent<OpenIABManager>();
            // Plain assignment, so this dialog replaces any earlier purchase handler on the
            // manager.
            iabManager.onPurchaseFinished = OnPurchaseFinished;

            // Instead of call OpenIABManager.Initialize here, call GetCoinList API and Initialize with coin infomations.
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtDisplayName("CoinListDialog");
            var request = new GetCoinListRequest();
            request.option.color = Color.clear;
            request.OnResult = OnCoinResult;
            request.Send();
        }

        private void OnCoinResult(Dictionary<string,object> items) {
            // The manager is reset and then initialized with the server's items before GetCoins is
            // read, so the list comes from this response.
            iabManager.ResetCoinItems();
            iabManager.Initialize(items);
            data = new List<PurchaseCoin>(OpenIABManager.GetCoins().Values);
            // Keeps only coins whose isShowCoinList is true.
            data.RemoveAll(x => !x.isShowCoinList() );
            dataGrid = GetComponentInChildren<DataGridScroll>();
            dataSource = new ArrayDataSource<PurchaseCoin>();
            dataSource.onSetData = OnSetData;
            dataGrid.SetDataSource(dataSource);
            dataSource.SetData(data);
            dataGrid.Invalidate();
        }

        /// <summary>
        /// Called by the data source for each row, with the row's index, its coin and its
        /// GameObject.
        /// </summary>
        private void OnSetData(int i, PurchaseCoin coin, GameObject go)
        {
            var uiCoin = go.GetComponent<UiCoin>();
            uiCoin.SetPurchaseCoin(coin);
        }

        /// <summary>
        /// Checks run in order. First the coin cap: 99950 held plus 100 bought is 100050, which is
        /// over 99999, so an alert shows. Then the monthly pay: 4000 paid plus a 1000 price is
        /// 5000, which is not below a 5000 limit, so equality blocks too.
        /// </summary>
        public void OnCoinSelected(UiCoin coin)
        {
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("CoinListDialog", AdjustManager.EventTapName.ok, coin.GetPurchaseCoin().itemId);
            selected = coin.GetPurchaseCoin();

            int currentPay = UserInfo.GetTotalPay();
            int maxPay     = UserInfo.GetMaxPay();
            var currentCoin = SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo().totalCoins;

            // ポイントが99999を超える場合
            if (currentCoin + selected.amount > 99999) {
                var dialog = UiAlertDialog.Create(string.Empty, "99999枚をこえる枚数は\n買えません。\n", "とじる", -1);
                dialog.Show();
            // 課金額が保護者同意で決めた金額を超える場合
            } else if (currentPay + selected.price >= maxPay) {
                var dialog = UiAlertDialog.Create(string.Empty, "今月買えるきんがくをこえています。", "とじる", -1);
                dialog.Show();
            } else {
                var dialog = ShopBuyCoinConfirmDialog.Create(selected);
                dialog.onYes = OnBuyCoin;
                dialog.Show();

                // Closing the confirmation starts the one-second check that can treat the purchase
                // as stopped.
                dialog.OnDismiss = DismissShopBuyCoinConfirmDialog;
            }
        }

        public void OnPressedHowToUseButton()
        {
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtButtonTap("CoinListDialog", AdjustManager.EventTapName.ok, "HowToUseCoinDialog");
            var howToUseCoinDialog = HowToUseCoinDialog.Create();
            // Passes the manager's item dictionary, whose price keys HowToUseCoinDialog reads.
            howToUseCoinDialog.Initialize(iabManager.GetItems());
            howToUseCoinDialog.Show();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Each instance broadcasts when destroyed, including one dismissed so it can be
            // replaced by a fresh list.
            Messenger.Broadcast("onCoinListDialogDismissed");
        }

        private void OnBuyCoin()
        {
            Debug.Log(" ### ON BUY COIN ");
            // autoHide is false, so the overlay stays until one of the purchase handlers hides it.
            SingletonMonoBehaviour<LoadingView>.Instance.Show(new LoadingView.Option() { type = LoadingView.Option.LoadingType.NOW_LOADING, color = new Color(0.0f, 0.0f, 0.0f, 0.5f), autoHide = false});
            iabManager.PurchaseCoin(selected);
            isBuyProcessing = true;
        }

        private void OnPurchaseFinished(bool success)
        {
            if (isBuyProcessing) {
                SingletonMonoBehaviour<LoadingView>.Instance.Hide();
                isBuyProcessing = false;
                Dismiss();
                Create().Show(); // 再取得
            }
        }

        private void DismissShopBuyCoinConfirmDialog()
        {
            // Runs one second after the confirmation closes; if a purchase is still marked as in
            // progress, it is treated as stopped and an alert is shown, and closing that alert
            // reopens the list.
            var task = new TimerTask(1f);
            task.Finished += (bool manual) => {
                if (isBuyProcessing) {
                    SingletonMonoBehaviour<LoadingView>.Instance.Hide();
                    isBuyProcessing = false;
                    var dialog = UiAlertDialog.Create("確認", "購入を中止しました", "とじる", -1);
                    dialog.OnDismiss += () => { Create().Show(); }; // 再取得
                    dialog.Show();
                    Dismiss();
                }
            };
            task.Start();
        }
    }
}
