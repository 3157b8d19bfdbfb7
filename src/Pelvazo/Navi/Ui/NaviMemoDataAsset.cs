using UnityEngine;

namespace Pelvazo.Navi.Ui
{
    /// <summary>
    /// The sprites of bundle "memo", found by name with LoadSprite.
    /// </summary>
    public class NaviMemoDataAsset : DefaultDataAsset<Sprite>
    {
    }
}
