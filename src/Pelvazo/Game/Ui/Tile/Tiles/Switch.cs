namespace Pelvazo.Game.Ui.Tile.Tiles
{
    #region using

    using Pelvazo.Game.Logic.Board.Tiles;
    using Pelvazo.Game.Logic.Interfaces;
    using UnityEngine;

    #endregion

    /// <summary>
    /// 스위치 타일 클래스
    /// </summary>
    public class Switch : TileUi
    {
        /// <summary>
        /// 스프라이트 렌더러
        /// </summary>
        private SpriteRenderer spriteRenderer;

        /// <summary>
        /// 버튼 위쪽 스프라이트
        /// </summary>
        public Sprite ButtonUp;

        /// <summary>
        /// 버튼 아래쪽 스프라이트
        /// </summary>
        public Sprite ButtonDown;

        /// <summary>
        /// 초기화
        /// </summary>
        public override void Start()
        {
            base.Start();
            // The child named Button must exist with a SpriteRenderer, or Start throws here.
            this.spriteRenderer = this.transform.Find("Button").GetComponent<SpriteRenderer>();

            this.UpdateSprite();
        }

        /// <summary>
        /// 이미지 업데이트
        /// </summary>
        private void UpdateSprite()
        {
            var tile = this.Tile as Logic.Board.Tiles.Switch;
            // An enabled switch shows the pressed button, a disabled one the raised button.
            if (tile.Enable)
            {
                this.spriteRenderer.sprite = this.ButtonDown;
            }
            else
            {
                this.spriteRenderer.sprite = this.ButtonUp;
            }
        }

        /// <summary>
        /// 상호작용일 때 호출
        /// </summary>
        /// <param name="sender">전달자</param>
        /// <param name="e">이벤트</param>
        private void OnInteract(object sender, System.EventArgs e)
        {
            // The sprite is updated before the sound so both reflect the state after the
            // interaction.
            this.UpdateSprite();
            this.AudioPlay("switch_01");
        }

        /// <summary>
        /// 메멘토 이벤트일때 호출
        /// </summary>
        /// <param name="sender">전달자</param>
        /// <param name="e">이벤트</param>
        private void OnMemento(object sender, DidMementoEventArgs e)
        {
            // An undo only redraws the button and plays no sound.
            this.UpdateSprite();
        }

        #region register things

        /// <summary>
        /// 인터페이스 등록
        /// </summary>
        protected override void RegisterInterfaces()
        {
            base.RegisterInterfaces();

            var tile = this.Tile as Logic.Board.Tiles.Switch;
            if (tile != null)
            {
                tile.Interacted += this.OnInteract;
                tile.Memento += this.OnMemento;
            }
        }

        /// <summary>
        /// 인터페이스 삭제
        /// </summary>
        protected override void DeregisterInterfaces()
        {
            base.DeregisterInterfaces();

            var tile = this.Tile as Logic.Board.Tiles.Switch;
            if (tile != null)
            {
                tile.Interacted -= this.OnInteract;
                tile.Memento -= this.OnMemento;
            }
        }

        #endregion


        /// <summary>
        /// 문자열 표현 함수
        /// </summary>
        /// <returns>문자열</returns>
        public override string ToString()
        {
            return string.Format("[SwitchUi]");
        }
    }
}
