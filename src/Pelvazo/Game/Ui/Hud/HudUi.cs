using UnityEngine;
using Pelvazo.Game.Ui.Audio;
using UnityEngine.UI;
using System;
using Object = UnityEngine.Object;

namespace Pelvazo.Game.Ui.Hud
{
	/// <summary>
	/// The Image sits on the same object so the lazy lookup in the image property always finds it.
	/// </summary>
	[RequireComponent(typeof(Image))]
	public class HudUi : MonoBehaviour, IAudio
	{
		public EventHandler Destroyed;

		private Image hudImage;

		protected Image image
		{
			get {
				if (hudImage == null) {
					hudImage = GetComponent<Image>();
				}
				return hudImage;
			}
		}

		public event EventHandler<AudioEventArgs> AudioPlayed;

		public event EventHandler OnVisiblityChanged;

		public virtual void Start()
		{
			RegisterInterfaces();
		}

		/// <summary>
		/// Raises Destroyed before deregistering and destroying, so listeners can still reach this
		/// object.
		/// </summary>
		protected virtual void Destroy(System.Object sender, EventArgs e)
		{
			if (Destroyed != null) {
				Destroyed(this, EventArgs.Empty);
			}
			DeregisterInterfaces();
			Object.Destroy(gameObject);
		}

		public void AudioPlay(string id, AudioStructType type = AudioStructType.SFX)
		{
			if (AudioPlayed != null) {
				AudioPlayed(this, new AudioEventArgs(id, type));
			}
		}

		protected virtual void RegisterInterfaces()
		{
		}

		protected virtual void DeregisterInterfaces()
		{
		}

		/// <summary>
		/// Visibility is read from the image alpha, so a deactivated object with alpha 1 still
		/// reports visible.
		/// </summary>
		public bool Visible
		{
			get {
				return image.GetAlpha() != 0;
			}
			set {
				// Hiding only zeroes the alpha and leaves the object active; showing also
				// reactivates it.
				if (value) {
					gameObject.SetActive(value);
					image.SetAlpha(1);
				}
				else {
					image.SetAlpha(0);
				}
				if (OnVisiblityChanged != null) {
					OnVisiblityChanged(this, EventArgs.Empty);
				}
			}
		}
	}
}
