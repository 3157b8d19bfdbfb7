/*
 * Base popup for a map stage. Start loads the chapter artwork and subscribes to the coin-list and
 * coin-purchase messages, and OnDestroy unsubscribes from both, so subclasses that override Start
 * must call base.Start. A confirmed start sends a game-start request paid in hearts. If hearts run
 * short, the popup offers to pay with coins instead; if coins also fall short, it opens a coin
 * shop dialog, and the heart offer comes back once the coin list closes. A successful response
 * dismisses the popup before OnGameStartResponce lets the subclass act.
 */
using Pelvazo.Common.Ui;
using Pelvazo.Shop;
using Pelvazo.Shop.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Map.Ui {
	abstract public class StageInfoDialog : UiDialog {

		public Image imageChapter;
		public Image imageTitle;
		public Button positive;

		protected StageInfo stageInfo;

		UiCoinToHeartDialog heartLackDialog;
		UiConfirmDialog coinLackDialog;

		protected virtual void Start()
		{
			// set chapter image
			this.SetChapter();

			// set title image
			this.SetTitle();

			Messenger.AddListener( "onCoinListDialogDismissed", OnCoinListDialogDismissed );
			Messenger<PurchaseCoin>.AddListener( "onCoinPurchased", OnCoinPurchased );
		}
		
		protected override void OnDestroy()
		{
			Messenger.RemoveListener( "onCoinListDialogDismissed", OnCoinListDialogDismissed );
			Messenger<PurchaseCoin>.RemoveListener( "onCoinPurchased", OnCoinPurchased );
			
			base.OnDestroy();
		}
		
		// adjust　close_stage_popup　レポート
		protected virtual void adjustCloseStagePopup() {
			SingletonMonoBehaviour<AdjustManager>.Instance.addEventCloseStagePopup(stageInfo.id.ToString(), stageInfo.chapterId.ToString());
		}

		#region Request methods

		public event System.EventHandler OnUsedCoin;
		
		/// <summary>
		/// Every dismissal reports the close event first, including the one after a successful game
		/// start.
		/// </summary>
		public override void Dismiss(){
			
			this.adjustCloseStagePopup();
			
			base.Dismiss();
		}

		GameStartRequest CreateRequest()
		{
			var req = new GameStartRequest( stageInfo.id );
			req.OnResult = (res) =>
			{
				Dismiss();
				OnGameStartResponce( res );
			};
			req.OnHeartLackError = OnHeartLackError;
			req.OnCoinLackError = OnCoinLackError;
			return req;
		}
		
		protected void SendRequestByHp()
		{
			GameStartRequest req = CreateRequest();
			req.Send();
		}
		
		protected void SendRequestByCoin()
		{
			UserInfo user = AppManager.Instance.GetUserInfo();
			// The coin price is checked locally before sending. When the check passes, OnUsedCoin
			// is raised right after Send, without waiting for the response.
			if( user.totalCoins >= stageInfo.consumCoins ){
				GameStartRequest req = CreateRequest();
				req.AddParam( "coin", stageInfo.consumCoins );
				req.Send();
				
				if(OnUsedCoin != null) OnUsedCoin(this, System.EventArgs.Empty);

			} else {
				ShowCoinLackError();
			}
		}

		public virtual void OnPositive()
		{
			// The start button and the outside cancel button stay disabled from here on, so a
			// second tap cannot send a second request.
			positive.interactable = false;
			if( outsideCancelButton != null )
				outsideCancelButton.interactable = false;
		}
		
		protected virtual void OnGameStartResponce(object res){}

		protected virtual void OnHeartLackError()
		{
			ShowHeartLackError();
		}
		
		protected virtual void OnCoinLackError()
		{
		
		}

		#endregion


		#region error handling

		void ShowHeartLackError()
		{

			// Any earlier heart offer is dismissed first, so only the newest one is open.
			if( heartLackDialog != null )
			{
				heartLackDialog.Dismiss();
			}
			
			heartLackDialog = UiCoinToHeartDialog.Create( stageInfo.consumCoins );
			heartLackDialog.OnPositive = () =>
			{
				heartLackDialog.OnDismiss = null;
				
				SendRequestByCoin();
			};
			heartLackDialog.OnNegative = CloseAllDialogs;
			heartLackDialog.Show();
		}

		void ShowCoinLackError()
		{
			OnCoinShop();
		}

		void OnCoinShop()
		{
			// Shops are tried in this order: the first one-time coin offer if one exists, else the
			// recommended-coin dialog if Create returns one, else the age confirmation.
			var justOnceCoins = OpenIABManager.GetJustOnceCoins();
			if (0 < justOnceCoins.Count) {
				ShopBuyJustOnceCoinDialog.Create(justOnceCoins[ 0 ]).Show();
				return;
			}
			
			ShopBuyRecommendCoinDialog dialog = ShopBuyRecommendCoinDialog.Create();
			if (dialog != null) {
				dialog.Show();
				return;
			}
			
			ShopAgeConfirmDialog.Create().Show();
		}
		
		void OnCoinListDialogDismissed()
		{
			ShowHeartLackError();
		}

		void OnCoinPurchased( PurchaseCoin coin )
		{
		}

		// ダイアログリストを閉じる
		protected virtual void CloseAllDialogs()
		{
			if( coinLackDialog != null )
			{
				coinLackDialog.Dismiss();
			}
			
			if( heartLackDialog != null )
			{
				heartLackDialog.Dismiss();
			}
			
			Dismiss();
		}

		#endregion


		#region actions
		
		private void SetChapter()
		{
			if( imageChapter == null ) return;
			
			// chapterId is formatted with two digits, so chapter 3 loads
			// "Images/Ui/StageInfo/popup_image_03". If the sprite is missing, the image is hidden.
			string name = "popup_image_" + stageInfo.chapterId.ToString( "00" );
			Sprite sp = Resources.Load<Sprite>( "Images/Ui/StageInfo/" + name );
			if( sp != null )
			{
				imageChapter.sprite = sp;
				imageChapter.SetNativeSize();
			}
			else
			{
				Debug.LogError( "Images/Ui/" + name + " was not found in resource folder.(" + gameObject.name + ")" );
				imageChapter.gameObject.SetActive( false );
			}
		}
		
		private void SetTitle()
		{
			if( imageTitle == null ) return;
			
			// Uses the same naming scheme as SetChapter, with the "popup_text_" prefix.
			string name = "popup_text_" + stageInfo.chapterId.ToString( "00" );
			Sprite sp = Resources.Load<Sprite>( "Images/Ui/StageInfo/" + name );
			if( sp != null )
			{
				imageTitle.sprite = sp;
				imageTitle.SetNativeSize();
			}
			else
			{
				Debug.LogError( "Images/Ui/" + name + " was not found in resource folder.(" + gameObject.name + ")" );
				imageTitle.gameObject.SetActive( false );
			}
		}

		#endregion
	}

}
