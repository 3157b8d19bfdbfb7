namespace Pelvazo.Game.Ui.Tile.Tiles
{
    #region using

    using Pelvazo.Game.Logic.Board.Tiles;
    using Pelvazo.Game.Ui.Audio;
    using UnityEngine;

    #endregion

    /// <summary>
    /// 타일 정보 클래스
    /// </summary>
    public abstract class TileUi : MonoBehaviour, IAudio
    {
        /// <summary>
        /// 파괴됨
        /// </summary>
        public System.EventHandler Destroyed;

        /// <summary>
        /// 로직 처리를 하는 타일 객체
        /// </summary>
        public TileBase Tile { get; set; }

        /// <summary>
        /// 시작
        /// </summary>
        public virtual void Start()
        {
            // Subclass handlers are registered before the Destroyed hook and the layer setup; Tile
            // must be set before Start or this method throws.
            this.RegisterInterfaces();

            this.Tile.Destroyed += this.Destroy;

            this.SetLayer();
        }

        /// <summary>
        /// y 값에 따른 layer 설정
        /// </summary>
        public virtual void SetLayer()
        {
            var renderer = this.GetComponent<SpriteRenderer>();

            // Each row lower on the board draws further back: Y = 0 gives 1000, Y = 3 gives 700.
            if (renderer != null)
                renderer.sortingOrder = 1000 - this.Tile.Y * 100;

            var renderers = this.GetComponentsInChildren<SpriteRenderer>(true);
            foreach (var childRenderer in renderers)
            {
                if (childRenderer != null && childRenderer != renderer)
                {
                    // Children keep their own order modulo 100 as an offset inside the row, so a
                    // child set to 5 on a Y = 2 tile gets 805.
                    childRenderer.sortingOrder = 1000 - this.Tile.Y * 100 + (childRenderer.sortingOrder % 100);
                }
            }
        }

        /// <summary>
        /// 파괴
        /// </summary>
        protected void Destroy(object sender, System.EventArgs e)
        {
            if (this.Destroyed != null)
            {
                // Listeners are told of the removal before the handlers are removed and the
                // GameObject is destroyed.
                this.Destroyed(this, System.EventArgs.Empty);
            }

            this.DeregisterInterfaces();
            GameObject.Destroy(this.gameObject);
        }

        #region Audio

        /// <summary>
        /// 사운드 재생이 필요할 때 호출되는 delegate
        /// </summary>
        private System.EventHandler<AudioEventArgs> audioPlayed;

        /// <summary>
        /// 사운드 재생이 필요할 때 호출되는 event 자료형.
        /// </summary>
        public event System.EventHandler<AudioEventArgs> AudioPlayed
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { this.audioPlayed += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { this.audioPlayed -= value; }
        }

        /// <summary>
        /// 사운드 재생을 요청하는 함수
        /// </summary>
        /// <param name="id">오디오 id</param>
        /// <param name="type">오디오 타입</param>
        public void AudioPlay(string id, AudioStructType type = AudioStructType.SFX)
        {
            // With no subscriber the request is dropped and no sound plays.
            if (this.audioPlayed != null)
                this.audioPlayed(this, new AudioEventArgs(id, type));
        }

        #endregion

        #region register things

        /// <summary>
        /// 인터페이스 등록
        /// </summary>
        protected virtual void RegisterInterfaces()
        {
        }

        /// <summary>
        /// 인터페이스 삭제
        /// </summary>
        protected virtual void DeregisterInterfaces()
        {
        }

        #endregion
    }
}
