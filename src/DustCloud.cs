/*
 * Destroys its own game object when a timer task started with 1f finishes.
 */
using UnityEngine;

public class DustCloud : MonoBehaviour {

	void Start()
	{
		SolnoTec.TimerTask task = new SolnoTec.TimerTask (1f);
		task.Finished += (bool manual) => {
			Destroy(gameObject);
		};
		task.Start ();
	}

	void Update () {
	}
}
