namespace Pelvazo.Game.Ui.Tile.Tiles
{
    /// <summary>
    /// 목표
    /// </summary>
    public class Goal : TileUi
    {
    }
}
