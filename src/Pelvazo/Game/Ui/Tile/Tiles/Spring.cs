/*
 * Plays the spring tile's direction-specific animation when its logic tile reports an interaction.
 * Start runs base.Start, which attaches the handler and sets sorting orders, then finds the
 * SpringObject and SpringEffect child renderers and the Animator. OnInteractive reads the logic
 * Spring's direction, puts the effect renderer just behind or just in front of the spring sprite,
 * and sets the matching animator trigger.
 */
namespace Pelvazo.Game.Ui.Tile.Tiles
{
    #region using

    using Logic.Board;
    using Pelvazo.Game.Logic.Board.Tiles;
    using Pelvazo.Game.Logic.Interfaces;
    using UnityEngine;

    #endregion

    /// <summary>
    /// 용수철 클래스
    /// </summary>
    public class Spring : TileUi
    {
        /// <summary>
        /// 스프라이트 렌더러
        /// </summary>
        private SpriteRenderer spriteRenderer;

        /// <summary>
        /// 스프라이트 렌더러 이펙트
        /// </summary>
        private SpriteRenderer spriteRendererEffect;

        /// <summary>
        /// 애니메이터
        /// </summary>
        private Animator animator;

        /// <summary>
        /// 초기화
        /// </summary>
        public override void Start()
        {
            base.Start();
            // Both renderers are found by child name, so the prefab needs children named
            // SpringObject and SpringEffect; their sorting orders were already set by SetLayer in
            // base.Start.
            this.spriteRenderer = this.transform.Find("SpringObject").GetComponent<SpriteRenderer>();
            this.spriteRendererEffect = this.transform.Find("SpringEffect").GetComponent<SpriteRenderer>();
            this.animator = this.GetComponent<Animator>();
        }

        /// <summary>
        /// 문자열 표현 함수
        /// </summary>
        /// <returns>문자열</returns>
        public override string ToString()
        {
            return string.Format("[SpringUi]");
        }

        /// <summary>
        /// 상호작용일 때 호출
        /// </summary>
        /// <param name="sender">전달자</param>
        /// <param name="e">이벤트</param>
        private void OnInteractive(object sender, System.EventArgs e)
        {
            Debug.Log("Spring OnInteractive");
            var tile = this.Tile as Logic.Board.Tiles.Spring;
            if (tile != null)
            {
                // The effect is drawn one step behind the spring for Up and one step in front for
                // the other directions. For example, with the spring at order 801 the effect gets
                // 800 for Up and 802 for Right. A direction matching no case changes nothing.
                switch (tile.direction)
                {
                    case Direction.Up:
                        this.spriteRendererEffect.sortingOrder = spriteRenderer.sortingOrder - 1;
                        this.animator.SetTrigger("Up");
                        break;
                    case Direction.Right:
                        this.spriteRendererEffect.sortingOrder = spriteRenderer.sortingOrder + 1;
                        this.animator.SetTrigger("Right");
                        break;
                    case Direction.Down:
                        this.spriteRendererEffect.sortingOrder = spriteRenderer.sortingOrder + 1;
                        this.animator.SetTrigger("Down");
                        break;
                    case Direction.Left:
                        this.spriteRendererEffect.sortingOrder = spriteRenderer.sortingOrder + 1;
                        this.animator.SetTrigger("Left");
                        break;
                }
            }
        }

        /// <summary>
        /// 인터페이스 등록
        /// </summary>
        protected override void RegisterInterfaces()
        {
            base.RegisterInterfaces();

            // Any tile implementing IInteractable gets the handler, but OnInteractive does nothing
            // unless the tile is the logic Spring.
            var spring = this.Tile as IInteractable;
            if (spring != null)
            {
                spring.Interacted += this.OnInteractive;
            }
        }

        /// <summary>
        /// 인터페이스 삭제
        /// </summary>
        protected override void DeregisterInterfaces()
        {
            base.DeregisterInterfaces();

            var spring = this.Tile as IInteractable;
            if (spring != null)
            {
                spring.Interacted -= this.OnInteractive;
            }
        }
    }
}
