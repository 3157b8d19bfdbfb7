using UnityEngine;
using Pelvazo.Game.Ui.TweenerCore;
using DG.Tweening;
using Pelvazo.Game.Ui.Hud;
using UnityEngine.UI;
using System;
using Object = UnityEngine.Object;

namespace Pelvazo.Game.Ui.Hud
{
	public class HudCutIn : HudUi
	{
		[SerializeField]
		private Animation animation;
		[SerializeField]
		private Button buttonSkip;

		const string SkipKey = "CutinShowed_";

		/// <summary>
		/// Hides this base Start, so RegisterInterfaces is never called for cut-ins.
		/// </summary>
		void Start()
		{
			// The flag is keyed by object name, so cut-ins sharing a name share one first-viewing
			// flag.
			var key = SkipKey + gameObject.name;
			// On the first viewing the flag is stored at once and skipping is disabled; later
			// viewings keep the skip button.
			if (PlayerPrefs.GetInt(key, 0) == 0) {
				PlayerPrefs.SetInt(key, 1);
				buttonSkip.gameObject.SetActive(false);
			}
		}

		private Tweener tween = null;

		public void OnSkip()
		{
			// Repeated skips are ignored once the 0.2 second fade has started.
			if (tween == null) {
				var canvas = GetComponent<CanvasGroup>();
				canvas.alpha = 1;
				tween =
					DOTween.To(value => {
						canvas.alpha = value;
					}, 1, 0, 0.2f).OnComplete(() => {
						Kill();
					});
			}
		}

		public event EventHandler Moved;

		public void Move()
		{
			animation.Play();
			Visible = true;
		}

		protected void MoveAnimationFinished()
		{
			Kill();
		}

		/// <summary>
		/// Both the skip fade and the animation end land here, and the object is destroyed
		/// afterwards; a skip fade still running is killed, so it cannot land here again.
		/// </summary>
		public void Kill()
		{
			animation.Stop();
			if (tween != null) {
				tween.Kill();
			}

			if (Moved != null) {
				Moved(this, EventArgs.Empty);
			}

			Visible = false;

			Object.Destroy(gameObject);
		}
	}
}
