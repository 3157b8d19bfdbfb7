using UnityEngine;

namespace Pelvazo.Navi.Ui
{
    /// <summary>
    /// The sprites of bundle "music", found by name with LoadSprite.
    /// </summary>
    public class NaviMusicDataAsset : DefaultDataAsset<Sprite>
    {
    }
}
