using UnityEngine;

namespace Pelvazo.Navi.Ui
{
    /// <summary>
    /// The sprites of bundle "mate", found by name with LoadSprite.
    /// </summary>
    public class NaviMateDataAsset : DefaultDataAsset<Sprite>
    {
    }
}
