/*
 * Animates a UI Image so that it travels in a straight line to a local target, fading in and
 * pulsing in scale on the way, then fades out. Start builds one DOTween sequence in which the x
 * move, y move, fade-in and scale pulse all begin together. The fade-out is appended after the
 * longest of them, plus a 0.2s delay. Each tween reads its timing from the three settings objects
 * given to the constructor. Both move tweens call the base class step hooks, so each hook runs
 * twice per play.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Game.Logic.Board;

namespace Pelvazo.Game.Ui.TweenerUi
{
    public class HudLostStarVerticalTween : TweenerBase
    {
        private readonly Image image;
        private readonly ScaleInfo scaleInfo;
        private readonly MoveInfo moveInfo;
        private readonly FadeOutInfo fadeOutInfo;

        /// <summary>
        /// scale is the uniform size reached on each outward leg, duration is one leg and loopTime
        /// the number of yoyo legs. The pulse is timed apart from the movement.
        /// </summary>
        public class ScaleInfo
        {
            public float scale, duration;
            public int loopTime;

            public ScaleInfo(float scale, float duration, int loopTime)
            {
                this.scale    = scale;
                this.duration = duration;
                this.loopTime = loopTime;
            }
        }

        /// <summary>
        /// toPos is a local-space target whose x and y are both used, reached over duration.
        /// </summary>
        public class MoveInfo
        {
            public Direction direction;
            public Vector3 toPos;
            public float duration;

            public MoveInfo(Direction direction, Vector3 toPos, float duration)
            {
                this.direction = direction;
                this.toPos     = toPos;
                this.duration  = duration;
            }
        }

        public class FadeOutInfo
        {
            public float duration;

            public FadeOutInfo(float duration)
            {
                this.duration = duration;
            }
        }

        public HudLostStarVerticalTween(Image image, ScaleInfo scaleInfo, MoveInfo moveInfo, FadeOutInfo fadeOutInfo)
        {
            this.image       = image;
            this.scaleInfo   = scaleInfo;
            this.moveInfo    = moveInfo;
            this.fadeOutInfo = fadeOutInfo;
        }

        public override void Start()
        {
            // With a 1s move and a 0.25s pulse looped 6 times, the joined group lasts 1.5s, so the
            // fade-out begins at 1.7s.
            currentSequence
                .Append(CreateMoveX())      //x축 이동 
                .Join(CreateMoveY())        //y축 이동
                .Join(CreateMovingAlpha())  //알파값 변화
                .Join(CreateMovingScale())  //스케일 변화
                .Append(CreateFadeOut());   //페이드 아웃
        }

        //x축 이동
        private Tweener CreateMoveX()
        {
            var alreadyTriggered = false;
            var dT               = 0f;
            var duration         = moveInfo.duration;
            var toPosX           = moveInfo.toPos.x;
            return image.transform.DOLocalMoveX(toPosX, duration).SetEase(Ease.Linear)
                       .OnStart(() => { OnStepStarted(); })
                       .OnUpdate(() =>
                        {
                            // OnStepUpdated fires once, on the first frame where the summed
                            // deltaTime reaches half of duration.
                            dT += Time.deltaTime;
                            if (!alreadyTriggered)
                                if (dT >= duration / 2)
                                {
                                    OnStepUpdated();
                                    alreadyTriggered = true;
                                }
                        })
                       .OnComplete(() => { OnStepCompleted(); });
        }

        private Tweener CreateMoveY()
        {
            var alreadyTriggered = false;
            var dT               = 0f;
            // Both axes share moveInfo.duration and a linear ease, so x and y arrive together. The
            // image goes straight from its current local position to toPos.x, toPos.y, and z is
            // left as it is.
            var duration         = moveInfo.duration;
            var toPosY           = moveInfo.toPos.y;
            return image.transform.DOLocalMoveY(toPosY, duration).SetEase(Ease.Linear)
                       .OnStart(() => { OnStepStarted(); })
                       .OnUpdate(() =>
                        {
                            dT += Time.deltaTime;
                            if (!alreadyTriggered)
                                if (dT >= duration / 2)
                                {
                                    OnStepUpdated();
                                    alreadyTriggered = true;
                                }
                        })
                       .OnComplete(() => { OnStepCompleted(); });
        }

        //알파값 변화
        private Tweener CreateMovingAlpha()
        {
            // The fade-in lasts a fifth of the move: a 1s move gives 0.2s.
            var duration = moveInfo.duration * 0.2f;
            image.SetAlpha(0);
            return image.DOAlpha(0, 1, duration)
                        .SetEase(Ease.Linear) as Tweener;
        }

        //스케일 변화
        private Tweener CreateMovingScale()
        {
            var toScale  = scaleInfo.scale;
            var duration = scaleInfo.duration;
            var loopTime = scaleInfo.loopTime;
            // A loopTime of 2 grows to scale and back, leaving the image at its starting size; an
            // odd count ends at scale.
            return image.transform.DOScale(toScale, duration).SetEase(Ease.OutCubic)
                        .SetLoops(loopTime, LoopType.Yoyo);
        }

        //FadeOut
        private Tweener CreateFadeOut()
        {
            var duration = fadeOutInfo.duration;
            // Starts from opaque only when it plays, so the image stays hidden from the fade-in
            // setup until the sequence starts.
            return DOTween.To(a => image.SetAlpha(a), 1, 0, duration)
                        .SetEase(Ease.Linear)
                        .SetDelay(0.2f) as Tweener;
        }
    }
}
