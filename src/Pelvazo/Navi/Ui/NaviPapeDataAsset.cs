using UnityEngine;

namespace Pelvazo.Navi.Ui
{
    /// <summary>
    /// The sprites of bundle "pape", found by name with LoadSprite.
    /// </summary>
    public class NaviPapeDataAsset : DefaultDataAsset<Sprite>
    {
    }
}
