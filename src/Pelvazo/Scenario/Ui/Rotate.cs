using UnityEngine;

namespace Pelvazo.Scenario.Ui
{
	[ExecuteInEditMode]
	public class Rotate : MonoBehaviour
	{
		public Vector3 rotate = Vector3.zero;
		
		public Rotate ()
		{
		}

		// Use this for initialization
		void Start ()
		{
			// Replaces the serialized value with the object's current rotation.
			rotate = transform.localEulerAngles;
			setRotate (rotate);
		}

		// Update is called once per frame
		void Update ()
		{
			// Direct transform rotation edits are overwritten each frame.
			setRotate (rotate);
		}

		private void setRotate (Vector3 r)
		{
			this.transform.localEulerAngles = r;
		}
	}
}
