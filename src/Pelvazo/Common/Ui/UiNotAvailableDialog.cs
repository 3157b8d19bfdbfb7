using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// The game cannot go on (update needed, maintenance): a message and one button, no close
	/// (prefab "UiNotAvailableDialog"). The button calls OnPositive and dismisses.
	/// </summary>
	public class UiNotAvailableDialog : UiDialog
	{
		[SerializeField] Text messageText;
		[SerializeField] Text positiveText;

		public Action OnPositive;

		public static UiNotAvailableDialog Create(string message, string positive)
		{
			UiNotAvailableDialog dialog = Instantiate<UiNotAvailableDialog>(Resources.Load<UiNotAvailableDialog>("UiNotAvailableDialog"));
			dialog.messageText.text = message;
			dialog.positiveText.text = positive;
			return dialog;
		}

		public void OnPositiveButton()
		{
			if (OnPositive != null) OnPositive();
			Dismiss();
		}
	}
}
