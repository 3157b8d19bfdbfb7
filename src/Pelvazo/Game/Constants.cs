	using UnityEngine;

namespace Pelvazo.Game {
	public class Constants
	{
		/**
		 * Amount of moves added by modifiers 
		 */
		public const int ADD_MOVE = 5;
	}
}
