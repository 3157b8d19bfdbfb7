namespace Pelvazo.Game.Ui.Tile.Tiles
{
    #region using
    
    using Pelvazo.Game.Logic.Board.Tiles;
    
    #endregion

    /// <summary>
    /// 일반 타일
    /// </summary>
    public class Normal : TileUi
    {
    }
}
