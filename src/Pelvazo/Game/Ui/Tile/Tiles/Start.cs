namespace Pelvazo.Game.Ui.Tile.Tiles
{
    /// <summary>
    /// 시작
    /// </summary>
    public class Start : TileUi
    {
    }
}
