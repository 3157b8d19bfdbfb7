/*
 * Shows a fixed tunnel tile by drawing the sprite and offset for the logic Tunnel's orientation.
 * It redraws when an entity enters, plays a tunnel sound when one exits, and fires a Hit animation
 * with a bump sound on collision. Start runs base.Start, which attaches these handlers, then finds
 * the child Entity/TunnelSprite renderer, draws once and fetches the Animator. Sounds use
 * AudioPlay's default SFX type.
 */
namespace Pelvazo.Game.Ui.Tile.Tiles
{
    #region using
    
    using Pelvazo.Game.Logic.Board;
    using Pelvazo.Game.Logic.Board.Tiles;
    using UnityEngine;
    
    #endregion

    /// <summary>
    /// 터널
    /// </summary>
    public class Tunnel : TileUi
    {
        /// <summary>
        /// 스프라이트 렌더러
        /// </summary>
        private SpriteRenderer spriteRenderer;

        /// <summary>
        /// 애니메이터
        /// </summary>
        private Animator animator;

        /// <summary>
        /// 터널 위의 이미지 
        /// </summary>
        public Sprite TunnelUp;

        /// <summary>
        /// 왼쪽 터널 이미지 
        /// </summary>
        public Sprite TunnelLeft;

        /// <summary>
        /// 오른쪽 터널 이미지 
        /// </summary>
        public Sprite TunnelRight;

        /// <summary>
        /// 아래쪽 터널 이미지
        /// </summary>
        public Sprite TunnelDown;

        /// <summary>
        /// 초기화
        /// </summary>
        public override void Start()
        {
            base.Start();
            // The lookup is by path, so the prefab needs Entity with a TunnelSprite child, or the
            // chained Find call throws on null.
            this.spriteRenderer = this.transform.Find("Entity").Find("TunnelSprite").GetComponent<SpriteRenderer>();
            this.UpdateSprite();

            // Fetched last because only OnCollided uses it, and that handler checks for null.
            this.animator = this.GetComponent<Animator>();
        }

        /// <summary>
        /// 이미지 업데이트
        /// </summary>
        private void UpdateSprite()
        {
            var tile = this.Tile as Logic.Board.Tiles.Tunnel;
            // Orientation picks both the sprite and its local offset: Up (-20, 32), Left (-20,
            // -32) and Right (20, 32), with Down and any other value falling to (20, -32). No
            // rotation handler exists here, so the orientation is re-read only at Start and on
            // entry.
            switch (tile.Orientation)
            {
                case Direction.Up:
                    this.spriteRenderer.sprite = this.TunnelUp;
                    this.spriteRenderer.transform.localPosition = new Vector3(-20, 32);
                    break;
                case Direction.Left:
                    this.spriteRenderer.sprite = this.TunnelLeft;
                    this.spriteRenderer.transform.localPosition = new Vector3(-20, -32);
                    break;
                case Direction.Right:
                    this.spriteRenderer.sprite = this.TunnelRight;
                    this.spriteRenderer.transform.localPosition = new Vector3(20, 32);
                    break;
                default:
                    this.spriteRenderer.sprite = this.TunnelDown;
                    this.spriteRenderer.transform.localPosition = new Vector3(20, -32);
                    break;
            }
        }

        /// <summary>
        /// 엔티티가 들어왔을 때 호출
        /// </summary>
        /// <param name="sender">전달자</param>
        /// <param name="e">이벤트</param>
        private void OnEntered(object sender, System.EventArgs e)
        {
            this.UpdateSprite();
        }

        /// <summary>
        /// 엔티티가 나갔을 때 호출
        /// </summary>
        /// <param name="sender">전달자</param>
        /// <param name="e">이벤트</param>
        private void OnExited(object sender, System.EventArgs e)
        {
            this.AudioPlay("tunnel_01");
        }

        /// <summary>
        /// 충돌했을 때 호출
        /// </summary>
        /// <param name="sender">전달자</param>
        /// <param name="e">이벤트</param>
        private void OnCollided(object sender, System.EventArgs e)
        {
            // The bump sound is skipped along with the Hit trigger when the tile has no Animator.
            if (this.animator != null)
            {
                this.animator.SetTrigger("Hit");
                this.AudioPlay("bump_01");
            }
        }

        /// <summary>
        /// 인터페이스 등록
        /// </summary>
        protected override void RegisterInterfaces()
        {
            base.RegisterInterfaces();

            // Handlers attach only when the tile is the logic Tunnel. DeregisterInterfaces removes
            // the same three, and TileUi.Destroy runs it before destroying the GameObject.
            var tunnel = this.Tile as Logic.Board.Tiles.Tunnel;
            if (tunnel != null)
            {
                tunnel.Collided += this.OnCollided;
                tunnel.Entered += this.OnEntered;
                tunnel.Exited += this.OnExited;
            }
        }

        /// <summary>
        /// 인터페이스 삭제
        /// </summary>
        protected override void DeregisterInterfaces()
        {
            base.DeregisterInterfaces();

            var tunnel = this.Tile as Logic.Board.Tiles.Tunnel;
            if (tunnel != null)
            {
                tunnel.Collided -= this.OnCollided;
                tunnel.Entered -= this.OnEntered;
                tunnel.Exited -= this.OnExited;
            }
        }
    }
}
