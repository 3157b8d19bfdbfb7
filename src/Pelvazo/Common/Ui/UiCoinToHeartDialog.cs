using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// Out of hearts: offers to play for consumCoins coins (prefab "UiCoinToHeartDialog"). Each button
	/// calls its action and dismisses.
	/// </summary>
	public class UiCoinToHeartDialog : UiDialog
	{
		[SerializeField] Text coinCount;

		public Action OnPositive;
		public Action OnNegative;

		public static UiCoinToHeartDialog Create(int consumCoins)
		{
			UiCoinToHeartDialog dialog = Instantiate<UiCoinToHeartDialog>(Resources.Load<UiCoinToHeartDialog>("UiCoinToHeartDialog"));
			dialog.coinCount.text = consumCoins.ToString();
			return dialog;
		}

		public void OnPositiveButton()
		{
			if (OnPositive != null) OnPositive();
			Dismiss();
		}

		public void OnNegativeButton()
		{
			if (OnNegative != null) OnNegative();
			Dismiss();
		}
	}
}
