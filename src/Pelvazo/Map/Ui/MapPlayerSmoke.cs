/*
 * Plays a smoke effect through an Animator "Play" trigger and holds two callbacks for it.
 * OnHideCharacter freezes the animation and runs the hide callback, which must call Resume.
 * OnComplete runs the finish callback.
 */
using UnityEngine;
using System;

namespace Pelvazo.Map.Ui
{
	public class MapPlayerSmoke : MonoBehaviour
	{
		Animator animator;
		Action hideCharacter;
		Action complete;

		void Start()
		{
			animator = GetComponent<Animator>();
		}

		public void Play(Action hideCharacter, Action complete = null)
		{
			this.hideCharacter = hideCharacter;
			this.complete = complete;

			animator.SetTrigger("Play");
		}

		public void Pause()
		{
			animator.speed = 0;
		}

		public void Resume()
		{
			animator.speed = 1;
		}

		/// <summary>
		/// Without a hide callback the animation is not paused and keeps playing.
		/// </summary>
		public void OnHideCharacter()
		{
			if (hideCharacter != null)
			{
				Pause();
				hideCharacter();
			}
		}

		public void OnComplete()
		{
			if (complete != null)
			{
				complete();
			}
		}
	}
}
