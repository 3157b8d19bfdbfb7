/*
 * Create instantiates the prefab from Resources, fills its texts and returns the dialog without
 * showing it, so callers set the actions before calling Show.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// A two-button confirm (prefab "UiConfirmDialog"): positive, negative (hidden when its text is
	/// empty) and a close button; each calls its action and dismisses.
	/// </summary>
	public class UiConfirmDialog : UiDialog
	{
		/// <summary>
		/// Protected so subclasses such as UIConnectFailDialog can fill the same texts from their
		/// own Create.
		/// </summary>
		[SerializeField] protected Text titleText;
		[SerializeField] protected Text messageText;
		[SerializeField] protected Text positiveText;
		[SerializeField] protected Text negativeText;
		[SerializeField] Button negativeButton;

		public Action OnPositive;
		public Action OnNegative;
		public Action OnClose;

		public static UiConfirmDialog Create(string title, string message, string positive, string negative)
		{
			UiConfirmDialog dialog = Instantiate<UiConfirmDialog>(Resources.Load<UiConfirmDialog>("UiConfirmDialog"));
			dialog.titleText.text = title;
			dialog.messageText.text = message;
			dialog.positiveText.text = positive;
			dialog.negativeText.text = negative;
			// A null or empty negative text hides the whole button, so OnNegative cannot be
			// reached from it.
			dialog.negativeButton.gameObject.SetActive(!string.IsNullOrEmpty(negative));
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

		public void OnCloseButton()
		{
			if (OnClose != null) OnClose();
			Dismiss();
		}
	}
}
