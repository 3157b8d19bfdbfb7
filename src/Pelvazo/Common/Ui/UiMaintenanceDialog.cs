using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// Shows the first unread maintenance notice (prefab "UiMaintenanceDialog") and marks it read.
	/// </summary>
	public class UiMaintenanceDialog : UiDialog
	{
		[SerializeField] Text titleText;
		[SerializeField] Text messageText;

		/// <summary>Null, and nothing shown, when every notice has been read; else onClose runs on dismiss.</summary>
		public static UiMaintenanceDialog ShowMaintenance(Action onClose)
		{
			MaintenanceInfo info = SingletonMonoBehaviour<AppManager>.Instance.GetUnreadMaintenanceInfo();
			if (info == null)
			{
				return null;
			}
			info.isShowed = true;
			UiMaintenanceDialog dialog = Instantiate<UiMaintenanceDialog>(Resources.Load<UiMaintenanceDialog>("UiMaintenanceDialog"));
			dialog.titleText.text = info.title;
			dialog.messageText.text = info.message;
			dialog.OnDismiss = onClose;
			dialog.Show();
			return dialog;
		}
	}
}
