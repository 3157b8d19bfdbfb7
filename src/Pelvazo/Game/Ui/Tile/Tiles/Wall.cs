namespace Pelvazo.Game.Ui.Tile.Tiles
{
    #region using

    using Pelvazo.Game.Logic.Board.Tiles;
    using UnityEngine;

    #endregion

    /// <summary>
    /// 벽 클래스
    /// </summary>
    public class Wall : TileUi
    {
        /// <summary>
        /// 바닥 스프라이트
        /// </summary>
        private SpriteRenderer spriteFloor;

        /// <summary>
        /// 위쪽 벽 스프라이트
        /// </summary>
        public SpriteRenderer spriteUp;

        /// <summary>
        /// 아래쪽 벽 스프라이트
        /// </summary>
        public SpriteRenderer spriteDown;

        /// <summary>
        /// 초기화
        /// </summary>
        public override void Start()
        {
            base.Start();

            // spriteFloor is fetched here, but UpdateSprite uses only spriteUp and spriteDown,
            // which must be assigned in the inspector.
            this.spriteFloor = this.GetComponent<SpriteRenderer>();
            this.UpdateSprite();
        }

        /// <summary>
        /// 이미지 업데이트
        /// </summary>
        private void UpdateSprite()
        {
            var tile = this.Tile as Logic.Board.Tiles.Wall;

            // When passable, only the lower wall sprite shows; otherwise only the upper one shows.
            // Alpha alone switches them, so both keep rendering.
            if (tile.Passable)
            {
                this.spriteUp.color = new Color(1, 1, 1, 0);
                this.spriteDown.color = new Color(1, 1, 1, 1);
            }
            else
            {
                this.spriteUp.color = new Color(1, 1, 1, 1);
                this.spriteDown.color = new Color(1, 1, 1, 0);
            }
        }

        /// <summary>
        /// 스위치 켜질 때 호출
        /// </summary>
        /// <param name="sender">전달자</param>
        /// <param name="e">이벤트</param>
        private void OnSwitched(object sender, System.EventArgs e)
        {
            this.UpdateSprite();
        }

        /// <summary>
        /// 인터페이스 등록
        /// </summary>
        protected override void RegisterInterfaces()
        {
            base.RegisterInterfaces();

            var wall = this.Tile as Logic.Board.Tiles.Wall;
            if (wall != null)
            {
                wall.Switched += this.OnSwitched;
            }
        }

        /// <summary>
        /// 인터페이스 삭제
        /// </summary>
        protected override void DeregisterInterfaces()
        {
            base.DeregisterInterfaces();

            var wall = this.Tile as Logic.Board.Tiles.Wall;
            if (wall != null)
            {
                wall.Switched -= this.OnSwitched;
            }
        }

        /// <summary>
        /// 문자열 표현 함수
        /// </summary>
        /// <returns>문자열</returns>
        public override string ToString()
        {
            return string.Format("[WallUi]");
        }
    }
}
