/*
 * Destroys the explosion object lifetime seconds after Start, using a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelvazo.Rhythm
{

	public class BubbleExplosion : MonoBehaviour
	{
		public float lifetime;

		private void Start ()
		{
			StartCoroutine (AutodestructCoroutine ());
		}

		protected IEnumerator AutodestructCoroutine ()
		{
			yield return new WaitForSeconds (lifetime);
			Destroy (gameObject);
		}
	}
}
