/*
 * Wraps a particle GameObject. Show activates the object and plays its ParticleSystem, and Hide
 * stops emission without deactivating the object.
 */
using UnityEngine;
using Pelvazo.Game.Logic.Board;

namespace Pelvazo.Game.Ui.Effect
{
	public class LocusUi
	{
		private float velocitySpeed = 250f;
		private GameObject particle;
        private ParticleSystem particleSystem;

		public LocusUi(GameObject particle)
		{
			this.particle = particle;
			this.particleSystem = particle.GetComponent<ParticleSystem>();
		}

		public void Rotate (Direction direction)
		{
		}

		public void Show()
		{
			// If no ParticleSystem was found at construction, Show and Hide do nothing.
			if (this.particleSystem != null) {
                particle.SetActive(true);
				particleSystem.Play();
			}
		}

		public void Hide()
		{
			if (this.particleSystem != null) {
				particleSystem.Stop();
			}
		}
	}
}
