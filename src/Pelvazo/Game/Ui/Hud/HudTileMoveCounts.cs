using UnityEngine;
using Pelvazo.Game.Ui.Hud;
using UnityEngine.UI;

namespace Pelvazo.Game.Ui.Hud
{
	public class HudTileMoveCounts : HudUi
	{
		[SerializeField]
		private Text tileMoveCounts;

		/// <summary>
		/// Shows the count followed by the unit character, e.g. 12 becomes "12歩".
		/// </summary>
		public void SetTileMoveCounts(int tileMoveCounts)
		{
			this.tileMoveCounts.text = tileMoveCounts.ToString() + "歩";
		}
	}

}
