/*
 * Offers to unlock a stage with coins. Create stores the StageInfo before Start runs, and Start
 * compares the user's coin total with the stage's requirement to choose the title and button
 * label. The positive button then either sends the user toward the shop or sends an unlock
 * request.
 */
using UnityEngine;
using UnityEngine.UI;
namespace Pelvazo.Map.Ui
{
	public class UnlockFromCoinDialog : Pelvazo.Common.Ui.UiDialog 
	{
		#region 外部参照
		[SerializeField] Image title;
		[SerializeField] Image titlePoor;
		[SerializeField] Text coinCount;
		[SerializeField] Button positive;
		#endregion

		public System.Action OnUnlock;
		private StageInfo stageInfo;
		
		public static UnlockFromCoinDialog Create(StageInfo info)
		{
			var dialogObject = Resources.Load<UnlockFromCoinDialog> ("UnlockFromCoinDialog");
			var dialog = GameObject.Instantiate (dialogObject);
			dialog.stageInfo = info;
			return dialog;
		}
		
		void Start()
		{
			coinCount.text = stageInfo.requireCoins.ToString() + "<size=33>チャリン</size>";
			if (SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo().totalCoins < stageInfo.requireCoins) {
				positive.GetComponentInChildren<Text>().text = "ショップへ";
				title.gameObject.SetActive(false);
				titlePoor.gameObject.SetActive(true);
			} else {
				positive.GetComponentInChildren<Text>().text = "チャリンをつかう";
				title.gameObject.SetActive(true);
				titlePoor.gameObject.SetActive(false);
			}
		}
		
		public void OnPositiveClick()
		{
			// The balance is checked again at click time rather than reusing what Start saw.
			if (SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo().totalCoins < stageInfo.requireCoins) {
				var dlg = Pelvazo.Shop.Ui.ShopAgeConfirmDialog.Create();
				dlg.Show();
				Dismiss();
			} else {
				var request = new StageUnlockRequest(stageInfo.id, true);
				request.OnResult = OnResult;
				request.Send();
			}
		}
		
		/// <summary>
		/// Unlocks locally on a server result and opens the focused (unlocked) stage's own dialog.
		/// </summary>
		void OnResult(object o)
		{
			// locked must be cleared first, or ShowDialog would open the unlock dialog again
			// instead of the stage's info dialog.
			stageInfo.locked = false;
			
			SingletonMonoBehaviour<UiStageSelect>.Instance.FocusStage.ShowDialog();
			
			if (OnUnlock != null) {
				OnUnlock();
			}
			
			Dismiss();
		}
	}
}
