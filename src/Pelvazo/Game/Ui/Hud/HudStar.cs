using Pelvazo.Game.Ui.TweenerCore;
using Pelvazo.Game.Ui.TweenerUi;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Tiles;
using System;

namespace Pelvazo.Game.Ui.Hud
{
	public class HudStar : HudTileUi
	{
		public event EventHandler Moved;

		private HudStarTween starTween = null;

		public Vector3 from { get; set; }

		public Vector3 to { get; set; }

		/// <summary>
		/// Without a tile the previous from is reused; to must be set by the caller.
		/// </summary>
		public void Move(TileBase fromTile = null)
		{
			if (fromTile != null) {
				from = HudLocalPosition(fromTile.X, fromTile.Y);
			}
			// Reset the transform before tweening so a restarted move starts clean.
			image.transform.localScale = Vector3.one;
			transform.localPosition = from;
			transform.SetLocalRotationZ(0);

			// Kill an earlier sequence so only one tween drives the image.
			if (starTween != null) {
				starTween.Kill();
				starTween = null;
			}

			var scale = new HudStarTween.StarScaleInfo(1.2f, 0.1f);
			// Direction of the flight arc depends on which half of the board the start x falls in.
			var position = new HudStarTween.StarMoveInfo(to, IsLeftSide((int)from.x), 0.7f);
			
			starTween = new HudStarTween(image, scale, position);
			starTween.SequenceStarted += MoveAnimationStarted;
			starTween.SequenceFinished += MoveAnimationFinished;
			starTween.Start();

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
		/// Hides and stops particles but keeps the object, so it can be moved again.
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
			if (starTween != null) {
				starTween.Kill(complete);
				starTween = null;
			}
		}
	}
}
