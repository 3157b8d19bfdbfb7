/*
 * Shows a retry dialog after a lost connection. The static LoadScene records the current level
 * name as a scene parameter, and StartScene reads it back so that the positive button reloads that
 * level and the negative one restarts the app.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelvazo.Common.Ui
{
	[Scene(name="RetryScene")]
	public class RetryScene : UiScene<RetryScene> {
		private string loadedLevelName;

		/// <summary>
		/// シーン遷移
		/// </summary>
		public static void LoadScene() {
			LoadingView.Instance.Show ();

			GameObject obj = GameObject.Find("Singleton");
			if (obj != null) {
				GameObject.Destroy (obj);
			}

			var param = new Dictionary<string,object>();
			param.Add("loadedLevelName", Application.loadedLevelName);
			LoadScene(param);
		}

		protected override void StartScene(IDictionary param) {
			loadedLevelName = param.GetString("loadedLevelName");
			ShowDialog ();
		}

		private void ShowDialog() {
			var dialog = UIConnectFailDialog.Create (string.Empty, "でんぱがとぎれました", "もういちど", string.Empty);
			dialog.OnPositive += () => {
				Application.LoadLevel(loadedLevelName);
			};
			dialog.OnNegative += () => {
				AppManager.Restart();
			};
			dialog.Show ();
		}
	}
}
