/*
 * Provides a dialog that sells one in-app product. Create instantiates the prefab from Resources,
 * and Start wires the OpenIABManager on the same object, looks up the product, fills the name,
 * description and yen price texts, and logs a display event. OnPositive shows a dimmed loading
 * view and starts the purchase, or shows a purchase-failed alert when the product was not found.
 * OnPurchaseFinished closes the view and dialog only for a purchase started here, whether it
 * succeeded or not.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Pelvazo.Common;
using Pelvazo.Common.Ui;
namespace Pelvazo.Map.Ui
{
	public class UnlimitedHpDialog : UiDialog 
	{
		private OpenIABManager iabManager;
		private bool isBuyProcessing = false;
		private PurchaseCoin purchaseCoin;

		#region 外部参照
		[SerializeField] Text textName;
		[SerializeField] Text descr;
		[SerializeField] Text textButton;
		#endregion

		public static UnlimitedHpDialog Create()
		{
			var dialogObject = Resources.Load<UnlimitedHpDialog> ("UnlimitedHpDialog");
			var dialog = GameObject.Instantiate (dialogObject) as UnlimitedHpDialog;
			return dialog;
		}

		protected void Start () 
		{
			iabManager = GetComponent<OpenIABManager>();
			iabManager.onPurchaseFinished = new Action<bool>(OnPurchaseFinished);
			iabManager.Initialize(null);
			
			purchaseCoin = OpenIABManager.GetCoin("900008");
			
			if (purchaseCoin != null) {
				textName.text = purchaseCoin.name;
				// "@n" in the product text marks a line break.
				descr.text = purchaseCoin.contents.Replace("@n", "\n");
				textButton.text = "¥" + purchaseCoin.price + "で購入する";
			}
			
			// Adjustタグ  HpDialog起動
			SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtDisplayName("UnlimitedHpDialog", null, null, null);
		}

		public void OnPositive()
		{
			if (purchaseCoin != null) {
				
				LoadingView.Option option = new LoadingView.Option();
				option.type = LoadingView.Option.LoadingType.NOW_LOADING;
				option.color = new Color(0, 0, 0, 0.5f);
				option.autoHide = false;
				SingletonMonoBehaviour<LoadingView>.Instance.Show(option);
				
				iabManager.PurchaseCoin(purchaseCoin);
				isBuyProcessing = true;
			}
			else {
				UiAlertDialog.Create("", "購入に失敗しました。\n時間を置いてから再度お試しください。", "閉じる").Show();
			}
		}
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
