using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// "Connection lost" (prefab "UIConnectFailDialog"): positive retries, negative gives up. An empty
	/// negative text keeps the prefab's own label, since the callers still wire a negative action.
	/// </summary>
	public class UIConnectFailDialog : UiDialog
	{
		[SerializeField] Text titleText;
		[SerializeField] Text messageText;
		[SerializeField] Text positiveText;
		[SerializeField] Text negativeText;

		public Action OnPositive;
		public Action OnNegative;

		public static UIConnectFailDialog Create(string title, string message, string positive, string negative)
		{
			UIConnectFailDialog dialog = Instantiate<UIConnectFailDialog>(Resources.Load<UIConnectFailDialog>("UIConnectFailDialog"));
			dialog.titleText.text = title;
			dialog.messageText.text = message;
			dialog.positiveText.text = positive;
			if (!string.IsNullOrEmpty(negative)) dialog.negativeText.text = negative;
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
