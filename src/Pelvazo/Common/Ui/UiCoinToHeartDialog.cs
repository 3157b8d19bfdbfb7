using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// Out of hearts: offers to play for consumCoins coins (prefab "UiCoinToHeartDialog"). Each button
	/// calls its action and dismisses.
	/// </summary>
	public class UiCoinToHeartDialog : UiConfirmDialog
	{
		[SerializeField] Text coinCount;

		public static UiCoinToHeartDialog Create(int consumCoins)
		{
			UiCoinToHeartDialog dialog = Instantiate<UiCoinToHeartDialog>(Resources.Load<UiCoinToHeartDialog>("UiCoinToHeartDialog"));
			dialog.coinCount.text = consumCoins.ToString();
			return dialog;
		}
	}
}
