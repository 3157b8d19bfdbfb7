/*
 * Adds a sprite slot to GetAnimation so a toy explosion shows the caught toy.
 */
namespace Pelvazo.Rhythm
{
	using UnityEngine;

	public class ToyGetAnimation : GetAnimation
	{
		public SpriteRenderer toySpriteRenderer;

		public void SetToySprite(Sprite sprite)
		{
			this.toySpriteRenderer.sprite = sprite;
		}
	}
}
