/*
 * Flies an object toward target as a damped spring, starting from a random velocity. It then
 * spawns ExplosionPrefab at the target and destroys itself.
 */
using UnityEngine;

namespace Pelvazo.Rhythm
{
	public class GetAnimation : MonoBehaviour
	{
		public Vector3 target;
		public GameObject ExplosionPrefab;
		private Vector3 speed;

		[Range (0f, 1f)]
		public float acceleration = 0.01f;

		[Range (0f, 1f)]
		public float friction = 0.9f;

		void Start ()
		{
			speed = Random.insideUnitCircle;
		}

		void Update ()
		{
			speed += (target - transform.position) * acceleration;
			speed *= friction;

			transform.position += speed;

			// Both the speed and the distance must fall under 0.1, so passing fast through the
			// target does not end the flight.
			if (speed.magnitude < 0.1f) {
				if ((transform.position - target).magnitude < 0.1f) {
					Instantiate (ExplosionPrefab, target, Quaternion.identity);
					Destroy (gameObject);
				}
			}
		}
	}
}
