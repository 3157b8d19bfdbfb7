using UnityEngine;

namespace Pelvazo.Game.Ui
{
	/// <summary>
	/// Both methods are empty, so this component has no behaviour yet.
	/// </summary>
	public class PlayerUi : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
		
		}
	
		// Update is called once per frame
		void Update ()
		{
		
		}
	}

}
