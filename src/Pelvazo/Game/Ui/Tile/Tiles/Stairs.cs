namespace Pelvazo.Game.Ui.Tile.Tiles
{
    /// <summary>
    /// 계단
    /// </summary>
    public class Stairs : TileUi
    {
    }
}
