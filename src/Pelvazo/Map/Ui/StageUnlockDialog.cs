/*
 * Offers to unlock a locked stage with stars or with coins. Create picks one of two prefabs
 * depending on whether the player already has the required stars. A star unlock sends a request,
 * while a coin unlock goes through UnlockFromCoinDialog. Either success raises OnUnlocked and
 * closes the dialog.
 */
using Pelvazo.Common.Ui;
using UnityEngine;

namespace Pelvazo.Map.Ui {
	public class StageUnlockDialog : UiDialog {

		[SerializeField] UnityEngine.UI.Text starCountMessage;
		[SerializeField] UnityEngine.UI.Text starCount;
		[SerializeField] UnityEngine.UI.Text coinCount;
		[SerializeField] UnityEngine.UI.Button charinButton;

		public System.Action OnUnlocked;

		StageInfo stageInfo;

		public static StageUnlockDialog Create( StageInfo info )
		{
			string resName;

			if( AppManager.Instance.GetUserInfo().stars >= info.requireStars ) resName = "StageUnlockEnoughStarDialog";
			else resName = "StageUnlockLackOfStarDialog";

			var resourceObj = Resources.Load<StageUnlockDialog>( resName );
			var obj = Instantiate( resourceObj );
			obj.stageInfo = info;
			return obj;
		}

		void Start()
		{
			if( AppManager.Instance.GetUserInfo().stars < stageInfo.requireStars )
			{
				// With 22 stars against 30 required, this shows a shortfall of 8, and the count
				// below reads "22/30".
				starCountMessage.text = string.Format( "星が、あと{0}コたりないよ！", ( stageInfo.requireStars - AppManager.Instance.GetUserInfo().stars ) );
			}
			if (starCount != null)
			{
				starCount.text = AppManager.Instance.GetUserInfo().stars.ToString() + "/" + stageInfo.requireStars.ToString();
			}
			if (coinCount != null)
			{
				coinCount.text = stageInfo.requireCoins.ToString();
			}
		}

		public void OnUnlockFromStar()
		{
			// Stars are checked again at tap time. If the player is still short, the star dialog
			// opens instead of a request being sent.
			if(AppManager.Instance.GetUserInfo().stars >= stageInfo.requireStars){
				var request = new StageUnlockRequest( stageInfo.id, false );
				request.OnResult = OnResult;
				request.Send();
			} else {
				var dialog = UnlockFromStarDialog.Create( stageInfo );
				dialog.Show();
			}
		}

		public void OnUnlockFromCoin()
		{
			var dialog = UnlockFromCoinDialog.Create( stageInfo );
			dialog.OnUnlock += OnUnlockFromCoinDialogPositive;
			dialog.Show();
		}

		public void OnUnlockFromCoinDialogPositive()
		{
			if(OnUnlocked != null) OnUnlocked();
			Dismiss();
		}

		void OnResult( object o )
		{
			// The stage is marked unlocked before OnUnlocked runs, so listeners see the new state.
			stageInfo.locked = false;
			if(OnUnlocked != null) OnUnlocked();
			Dismiss();
		}
	}
}
