using Pelvazo.Game.Ui.TweenerCore;
using Pelvazo.Game.Ui.TweenerUi;
using UnityEngine;
using System;

namespace Pelvazo.Game.Ui.Hud
{
	public class HudKey : HudTileUi
	{
		public event EventHandler Moved;

		private HudKeyTween keyTween = null;

		public Vector3 from { get; set; }

		public Vector3 to { get; set; }

		/// <summary>
		/// Without a tile the position stored in from is reused; to must be set before calling.
		/// </summary>
		public void Move(Logic.Board.Tiles.TileBase fromTile = null)
		{
			if (fromTile != null) {
				from = HudLocalPosition(fromTile.X, fromTile.Y);
			}
			// Reset scale, position and rotation so a restarted move does not begin from a
			// half-run tween's state.
			image.transform.localScale = Vector3.one;
			transform.localPosition = from;
			transform.SetLocalRotationZ(0);

			// Any running tween is killed first so two sequences never drive the same image.
			if (keyTween != null) {
				keyTween.Kill();
				keyTween = null;
			}

			var scale = new HudKeyTween.KeyScaleInfo(1.2f, 0.3f);
			// The side is taken from the integer part of the start x, so the start position must
			// already be final.
			var position = new HudKeyTween.KeyMoveInfo(to, IsLeftSide((int)from.x), 0.7f);
			var rotate = new HudKeyTween.KeyRotateInfo(new Vector3(0, 0, -400), 0.2f);
			
			keyTween = new HudKeyTween(image, scale, position, rotate);
			keyTween.SequenceStarted += MoveAnimationStarted;
			keyTween.SequenceFinished += MoveAnimationFinished;
			keyTween.Start();

			Visible = true;
			GetComponentInChildren<ParticleSystem>().Play();
		}

		protected void MoveAnimationStarted(System.Object sender, EventArgs e)
		{
		}

		protected void MoveAnimationFinished(System.Object sender, EventArgs e)
		{
			Kill();
		}

		/// <summary>
		/// Unlike the lost star, the key only hides and stays alive for reuse by the next Move.
		/// </summary>
		public void Kill(bool complete = false)
		{
			StopTween(complete);
			Visible = false;
			GetComponentInChildren<ParticleSystem>().Stop();
			if (Moved != null) {
				Moved(this, EventArgs.Empty);
			}
		}

		public void StopTween(bool complete = false)
		{
			if (keyTween != null) {
				keyTween.Kill(complete);
				keyTween = null;
			}
		}

	}
}
