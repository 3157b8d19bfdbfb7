/*
 * Drives the look and sound of a breakable tile from the HP of its logic tile. Start fetches the
 * Animator and pushes the initial HP without a sound. Each Interacted event pushes the new HP,
 * plays a crack sound chosen by HP, and destroys the logic tile once HP falls below 1. Memento
 * (undo) events only replay the animator state. Handlers are attached in RegisterInterfaces, which
 * base.Start calls, and detached in DeregisterInterfaces when TileUi.Destroy runs.
 */
namespace Pelvazo.Game.Ui.Tile.Tiles
{
    #region using
    
    using Pelvazo.Game.Logic.Board.Tiles;
    using Pelvazo.Game.Logic.Interfaces;
    using UnityEngine;
    
    #endregion

    /// <summary>
    /// 파괴 가능한 타일
    /// </summary>
    public class Breakable : TileUi
    {
        /// <summary>
        /// 애니메이션 컴포넌트
        /// </summary>
        private Animator animator;

        /// <summary>
        /// 초기화
        /// </summary>
        public override void Start()
        {
            base.Start();

            // The animator must be fetched before UpdateSprite, which uses it without a null
            // check.
            this.animator = this.GetComponent<Animator>();
            // Passing true suppresses the crack sound for the initial state, but a tile that
            // starts with HP below 1 is still destroyed here.
            this.UpdateSprite(true);
        }

        #region register things

        /// <summary>
        /// 인터페이스 등록
        /// </summary>
        protected override void RegisterInterfaces()
        {
            base.RegisterInterfaces();

            // A tile that does not implement IInteractable or IMemento simply gets no handler for
            // that event.
            var interactable = this.Tile as IInteractable;
            if (interactable != null)
            {
                interactable.Interacted += this.OnInteractive;
            }

            var memento = this.Tile as IMemento;
            if (memento != null)
            {
                memento.Memento += this.OnMemento;
            }
        }

        /// <summary>
        /// 인터페이스 삭제
        /// </summary>
        protected override void DeregisterInterfaces()
        {
            base.DeregisterInterfaces();

            var interactable = this.Tile as IInteractable;
            if (interactable != null)
            {
                interactable.Interacted -= this.OnInteractive;
            }

            var memento = this.Tile as IMemento;
            if (memento != null)
            {
                memento.Memento -= this.OnMemento;
            }
        }

        #endregion

        /// <summary>
        /// 상호작용일 때 호출
        /// </summary>
        /// <param name="sender">전달자</param>
        /// <param name="e">이벤트</param>
        private void OnInteractive(object sender, System.EventArgs e)
        {
            this.UpdateSprite(false);
        }

        /// <summary>
        /// 메멘토 이벤트일때 호출
        /// </summary>
        /// <param name="sender">전달자</param>
        /// <param name="e">이벤트</param>
        protected virtual void OnMemento(object sender, DidMementoEventArgs e)
        {
            this.UpdateMementoSprite();
        }

        /// <summary>
        /// 오디오 재생
        /// </summary>
        private void PlaySound()
        {
            // The sound follows the HP left after the hit: 3 gives crack_03 and 1 gives crack_01,
            // while 0, negatives or anything above 3 fall to crack_04.
            var tile = this.Tile as Logic.Board.Tiles.Breakable;
            var hp = tile.HP;
            switch (hp)
            {
                case 1: AudioPlay("crack_01", Audio.AudioStructType.SFX); break;
                case 2: AudioPlay("crack_02", Audio.AudioStructType.SFX); break;
                case 3: AudioPlay("crack_03", Audio.AudioStructType.SFX); break;
                default: AudioPlay("crack_04", Audio.AudioStructType.SFX); break;
            }
        }

        /// <summary>
        /// 이미지 업데이트
        /// </summary>
        /// <param name="isFirstTime">처음인가?</param>
        private void UpdateSprite(bool isFirstTime)
        {
            var tile = this.Tile as Logic.Board.Tiles.Breakable;
            this.animator.SetInteger("HP", tile.HP);

            if (!isFirstTime)
            {
                this.PlaySound();
            }
            // Any HP of 0 or less destroys the logic tile, after the sound for that final hit has
            // already been requested.
            if (tile.HP < 1)
            {
                Debug.Log(this.ToString() + " is destroyed");
                tile.Destroy();
            }
        }

        /// <summary>
        /// 메멘토 이벤트 일때 업데이트 합니다.
        /// </summary>
        protected virtual void UpdateMementoSprite()
        {
            var tile = this.Tile as Logic.Board.Tiles.Breakable;
            // Unlike UpdateSprite this checks the animator, and it neither plays a sound nor
            // destroys the tile. The Undo trigger is set first, then HP is restored from the logic
            // tile.
            if (this.animator != null)
            {
                this.animator.SetTrigger("Undo");
                this.animator.SetInteger("HP", tile.HP);
            }
        }
    }
}
