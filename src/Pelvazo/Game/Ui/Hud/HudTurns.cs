using UnityEngine;
using Pelvazo.Game.Ui.Hud;
using UnityEngine.UI;
using Pelvazo.Game.Ui.TweenerCore;
using Pelvazo.Game.Ui.TweenerUi;
using System;

namespace Pelvazo.Game.Ui.Hud
{
	public class HudTurns : HudUi
	{
		[SerializeField]
		private Text title;
		[SerializeField]
		private Text turns;
		/// <summary>
		/// Kept alongside the label so callers can read the value without parsing text.
		/// </summary>
		private int _leftTurns;

		public int LeftTurns
		{
			get {
				return _leftTurns;
			}
		}

		public void SetTitle(string title, bool isHurry = false)
		{
			if (isHurry) {
				this.title.text = GetHurryString(title);
			}
			else {
				this.title.text = title;
			}
		}

		public void SetTurns(int leftTurns, bool isHurry = false)
		{
			_leftTurns = leftTurns;
			var t = leftTurns.ToString();
			if (isHurry) {
				turns.text = GetHurryString(t);
			}
			else {
				turns.text = t;
			}
		}

		/// <summary>
		/// Wraps text in a rich-text colour tag, so the Text component needs rich text enabled.
		/// </summary>
		private string GetHurryString(string org)
		{
			return "<color=#FF0000>" + org + "</color>";
		}

		public event EventHandler Scaled;

		private HudTurnsTween turnsTween = null;

		public float from { get; set; }

		public float to { get; set; }

		public void Scale()
		{
			// The digits start enlarged to from on x and y while z is fixed at 0.4.
			turns.transform.SetLocalScale(from, from, 0.4f);

			// A running pulse is killed so repeated calls restart the scale cleanly.
			if (turnsTween != null) {
				turnsTween.Kill();
				turnsTween = null;
			}

			var scale = new HudTurnsTween.TurnsScaleInfo(2, 1f, 0.1f);

			turnsTween = new HudTurnsTween(turns.transform, scale);
			turnsTween.SequenceStarted += ScaleAnimationStarted;
			turnsTween.SequenceFinished += ScaleAnimationFinished;
			turnsTween.Start();
		}

		protected void ScaleAnimationStarted(System.Object sender, EventArgs e)
		{
		}

		protected void ScaleAnimationFinished(System.Object sender, EventArgs e)
		{
			Kill();
		}

		/// <summary>
		/// Scaled fires even when no tween was running.
		/// </summary>
		public void Kill(bool complete = false)
		{
			if (turnsTween != null) {
				turnsTween.Kill(complete);
				turnsTween = null;
			}
			if (Scaled != null) {
				Scaled(this, EventArgs.Empty);
			}
		}

	}
}
