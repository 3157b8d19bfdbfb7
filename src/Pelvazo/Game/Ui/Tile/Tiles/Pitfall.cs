namespace Pelvazo.Game.Ui.Tile.Tiles
{
    #region using

    using Pelvazo.Game.Logic.Board.Tiles;

    #endregion

    /// <summary>
    /// 구덩이 타일 클래스
    /// </summary>
    public class Pitfall : TileUi
    {
        /// <summary>
        /// 상호작용일 때 호출
        /// </summary>
        /// <param name="sender">전달자</param>
        /// <param name="e">이벤트</param>
        private void OnInteract(object sender, System.EventArgs e)
        {
            this.AudioPlay("pitfall_01");
        }

        /// <summary>
        /// 인터페이스 등록
        /// </summary>
        protected override void RegisterInterfaces()
        {
            base.RegisterInterfaces();

            // The pit sound follows the logic Pitfall's interaction.
            var spring = this.Tile as Logic.Board.Tiles.Pitfall;
            if (spring != null)
            {
                // The sound uses the default audio type of AudioPlay, which is SFX.
                spring.Interacted += this.OnInteract;
            }
        }

        /// <summary>
        /// 인터페이스 삭제
        /// </summary>
        protected override void DeregisterInterfaces()
        {
            base.DeregisterInterfaces();

            var spring = this.Tile as Logic.Board.Tiles.Pitfall;
            if (spring != null)
            {
                spring.Interacted -= this.OnInteract;
            }
        }

        /// <summary>
        /// 문자열 표현 함수
        /// </summary>
        /// <returns>문자열</returns>
        public override string ToString()
        {
            return string.Format("[PitfallUi]");
        }
    }
}
