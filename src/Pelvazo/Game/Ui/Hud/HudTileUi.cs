/*
 * Converts board tile coordinates into HUD-local positions using fixed tile sizes and offsets.
 */
using UnityEngine;

namespace Pelvazo.Game.Ui.Hud
{
	public class HudTileUi : HudUi
	{
		public const float BOARD_HUD_SCALE = 0.605f;
		public const int TILEWIDTH = 93;
		public const int TILEHEIGHT = 90;
		public const int TILELEFT = -278;
		public const int TILEBOTTOM = -605;

		public HudTileUi ()
		{

		}

		/// <summary>
		/// For (2, 3): x = -278 + 186 - 1 = -93 and y = -605 + 270 + 8 = -327.
		/// </summary>
		public static Vector3 HudLocalPosition(int x, int y) {
			return new Vector3 (TILELEFT + x * TILEWIDTH - 1, 
			                    TILEBOTTOM + y * TILEHEIGHT + 8, 0f);
		}

		public static bool IsLeftSide(int x)
		{
			return x < 0;
		}
	}
}
