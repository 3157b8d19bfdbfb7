using Pelvazo.Game.Ui.Hud;
using Pelvazo.Game.Ui.TweenerCore;
using Pelvazo.Game.Ui.TweenerUi;
using UnityEngine;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Tiles;
using System;
using Object = UnityEngine.Object;

namespace Pelvazo.Game.Ui.Hud
{
	public class HudLostStar : HudTileUi
	{
		public event EventHandler Moved;

		private TweenerBase starTween = null;

		public Vector3 from { get; set; }

		public Vector3 to { get; set; }

		/// <summary>
		/// The star flies away from the given direction, so it is reversed first.
		/// </summary>
		public void Move(TileBase fromTile, Direction direction)
		{
			direction = direction.Opposite();
			// fromTile is dereferenced to compute to below, so a null tile throws despite this
			// check.
			if (fromTile != null) {
				from = HudLocalPosition(fromTile.X, fromTile.Y);
			}
			// Target is the neighbouring cell, e.g. a tile at (2,3) with reversed direction Left
			// lands one cell over on x and stays at y 3.
			to = HudLocalPosition(fromTile.X + direction.GetXModifier(), fromTile.Y + direction.GetYModifier());
			image.transform.localScale = Vector3.one;
			transform.localPosition = from;
			transform.SetLocalRotationZ(0);

			if (starTween != null) {
				starTween.Kill();
				starTween = null;
			}

			// Any horizontal component picks the jump tween; purely vertical moves use the scaling
			// tween instead.
			if (direction.GetXModifier() != 0) {
				// Both variants last 1.2 seconds and end with a 0.3 second fade.
				var tweenType = new HudLostStarHorizontalTween.JumpInfo(1.2f, 18, 0.3f, 4);
				var move = new HudLostStarHorizontalTween.MoveInfo(direction, to, 1.2f);
				var fadeOut = new HudLostStarHorizontalTween.FadeOutInfo(0.3f);
				starTween = new HudLostStarHorizontalTween(image, tweenType, move, fadeOut);
			}
			else {
				var tweenType = new HudLostStarVerticalTween.ScaleInfo(1.2f, 0.3f, 4);
				var move = new HudLostStarVerticalTween.MoveInfo(direction, to, 1.2f);
				var fadeOut = new HudLostStarVerticalTween.FadeOutInfo(0.3f);
				starTween = new HudLostStarVerticalTween(image, tweenType, move, fadeOut);
			}

			starTween.SequenceStarted += MoveAnimationStarted;
			starTween.SequenceFinished += MoveAnimationFinished;
			starTween.Start();

			Visible = true;
		}

		protected void MoveAnimationStarted(System.Object sender, EventArgs e)
		{
		}

		protected void MoveAnimationFinished(System.Object sender, EventArgs e)
		{
			Kill();
		}

		/// <summary>
		/// This star is destroyed after Moved fires, so it cannot be moved again.
		/// </summary>
		public void Kill(bool complete = false)
		{
			StopTween(complete);
			Visible = false;
			if (Moved != null) {
				Moved(this, EventArgs.Empty);
			}
			Object.Destroy(gameObject);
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
