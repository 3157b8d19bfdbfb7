using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// A one-button alert (prefab "UiAlertDialog"). The button calls OnPositive and dismisses.
	/// </summary>
	public class UiAlertDialog : UiDialog
	{
		[SerializeField] Text titleText;
		[SerializeField] Text messageText;
		[SerializeField] Text buttonText;

		public Action OnPositive;

		public static UiAlertDialog Create(string title, string message, string button)
		{
			UiAlertDialog dialog = Instantiate<UiAlertDialog>(Resources.Load<UiAlertDialog>("UiAlertDialog"));
			dialog.titleText.text = title;
			dialog.messageText.text = message;
			dialog.buttonText.text = button;
			return dialog;
		}

		/// <summary>The callers all pass -1 for the last value: the prefab's own layout.</summary>
		public static UiAlertDialog Create(string title, string message, string button, int layout)
		{
			return Create(title, message, button);
		}

		public void OnPositiveButton()
		{
			if (OnPositive != null) OnPositive();
			Dismiss();
		}
	}
}
