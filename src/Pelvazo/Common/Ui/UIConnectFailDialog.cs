using UnityEngine;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// "Connection lost" (prefab "UIConnectFailDialog"): positive retries, negative gives up. An empty
	/// negative text keeps the prefab's own label, since the callers still wire a negative action.
	/// </summary>
	public class UIConnectFailDialog : UiConfirmDialog
	{
		public static new UIConnectFailDialog Create(string title, string message, string positive, string negative)
		{
			UIConnectFailDialog dialog = Instantiate<UIConnectFailDialog>(Resources.Load<UIConnectFailDialog>("UIConnectFailDialog"));
			dialog.titleText.text = title;
			dialog.messageText.text = message;
			dialog.positiveText.text = positive;
			if (!string.IsNullOrEmpty(negative)) dialog.negativeText.text = negative;
			return dialog;
		}
	}
}
