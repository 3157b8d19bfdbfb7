using System;
using UnityEngine;
using Pelvazo.Game.Logic.Interfaces;
using ArrowTile = Pelvazo.Game.Logic.Board.Tiles.Arrow;

namespace Pelvazo.Game.Ui.Tile.Tiles
{
	public class Arrow : TileUi
	{
		public override void Start()
		{
			base.Start();
			// The renderer is fetched after base.Start so UpdateSprite has it on the first call.
			spriteRenderer = GetComponent<SpriteRenderer>();
			UpdateSprite();
		}

		protected override void RegisterInterfaces()
		{
			base.RegisterInterfaces();
			// Only tiles exposing IInteractable update their sprite on interaction.
			var interactable = this.Tile as IInteractable;
			if (interactable != null) {
				interactable.Interacted += OnInteractive;
			}
		}

		protected override void DeregisterInterfaces()
		{
			base.DeregisterInterfaces();
			var interactable = this.Tile as IInteractable;
			if (interactable != null) {
				interactable.Interacted -= OnInteractive;
			}
		}

		/// <summary>
		/// Redraws the arrow after an interaction may have turned it, then plays its sound.
		/// </summary>
		private void OnInteractive(object sender, EventArgs e)
		{
			UpdateSprite();
			AudioPlay("arrow_01");
		}

		private SpriteRenderer spriteRenderer;

		public Sprite SpriteUp;
		public Sprite SpriteLeft;
		public Sprite SpriteRight;
		public Sprite SpriteDown;

		private void UpdateSprite()
		{
			// Tile must be a logic Arrow here, or reading Orientation throws.
			var arrow = this.Tile as ArrowTile;

			switch (arrow.Orientation) {
				case Logic.Board.Direction.Up:
					spriteRenderer.sprite = SpriteUp;
					break;
				case Logic.Board.Direction.Left:
					spriteRenderer.sprite = SpriteLeft;
					break;
				case Logic.Board.Direction.Right:
					spriteRenderer.sprite = SpriteRight;
					break;
				// Down and any other orientation share the down sprite.
				default:
					spriteRenderer.sprite = SpriteDown;
					break;
			}
		}
	}
}
