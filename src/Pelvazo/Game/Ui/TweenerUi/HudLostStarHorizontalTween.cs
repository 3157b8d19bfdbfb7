/*
 * Animates a UI Image so that it slides along local x to a target while hopping up and down,
 * fading in and pulsing in scale, then fades out. Start builds one DOTween sequence from four
 * tweens that begin together and a fade that follows them. Each tween reads its timing from one of
 * the three settings objects passed to the constructor. Both the x slide and the hop call the base
 * class step hooks, so each hook runs twice per play. The hop target is taken from the image's
 * local y when Start runs, so the image should already be at its starting position then.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Game.Logic.Board;

namespace Pelvazo.Game.Ui.TweenerUi
{
    public class HudLostStarHorizontalTween : TweenerBase
    {
        private readonly Image image;
        private readonly JumpInfo jumpInfo;
        private readonly MoveInfo moveInfo;
        private readonly FadeOutInfo fadeOutInfo;

        /// <summary>
        /// Hop settings: height is added to the current local y, duration is one yoyo leg and
        /// loopTime the number of legs. The scale pulse reuses duration and loopTime, so size and
        /// height rise and fall in step.
        /// </summary>
        public class JumpInfo
        {
            public float scale, height, duration;
            public int loopTime;

            public JumpInfo(float scale, float height, float duration, int loopTime)
            {
                this.scale       = scale;
                this.height      = height;
                this.duration    = duration;
                this.loopTime    = loopTime;
            }
        }

        /// <summary>
        /// Only toPos.x, a local-space target, and duration are read by the tweens.
        /// </summary>
        public class MoveInfo
        {
            public Direction direction;
            public Vector3 toPos;
            public float duration;

            public MoveInfo(Direction direction, Vector3 toPos, float duration)
            {
                this.direction   = direction;
                this.toPos       = toPos;
                this.duration    = duration;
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

        public HudLostStarHorizontalTween(Image image, JumpInfo jumpInfo, MoveInfo moveInfo, FadeOutInfo fadeOutInfo)
        {
            this.image       = image;
            this.jumpInfo    = jumpInfo;
            this.moveInfo    = moveInfo;
            this.fadeOutInfo = fadeOutInfo;
        }

        /// <summary>
        /// With a 1s slide and a 0.4s hop looped 3 times, the joined group lasts 1.2s, so the
        /// fade-out starts at 1.4s.
        /// </summary>
        public override void Start()
        {
            //x축 이동
            currentSequence.Append(CreateMoveX());
            //y축 이동
            currentSequence.Join(CreateMoveY());
            //알파값 변화
            currentSequence.Join(CreateMovingAlpha());
            //스케일 변화
            currentSequence.Join(CreateMovingScale());
            //페이드 아웃
            currentSequence.Append(CreateFadeOut());
        }

        //x축 이동
        private Tweener CreateMoveX()
        {
            // dT sums frame time from Time.deltaTime rather than reading the tween's position.
            // alreadyTriggered makes OnStepUpdated fire once, on the first update where dT reaches
            // half of duration; with duration 1.2 that is the first frame at or past 0.6s.
            var alreadyTriggered = false;
            var dT               = 0f;
            var duration         = moveInfo.duration;
            var toPosX           = moveInfo.toPos.x;
            return image.transform.DOLocalMoveX(toPosX, duration).SetEase(Ease.Linear)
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

        //y축 점프
        private Tweener CreateMoveY()
        {
            var alreadyTriggered = false;
            var dT               = 0f;
            var duration         = jumpInfo.duration;
            // The hop is relative: with the image at local y 50 and height 30, each upward leg
            // goes to 80 and each return leg to 50. An odd loopTime ends the hop at the top.
            var toPosY           = image.transform.localPosition.y + jumpInfo.height;
            return image.transform.DOLocalMoveY(toPosY, duration).SetEase(Ease.OutCubic)
                       .SetLoops(jumpInfo.loopTime, LoopType.Yoyo)
                       .OnStart(() => { OnStepStarted(); })
                       .OnUpdate(() =>
                        {
                            // duration here is one leg, so OnStepUpdated fires halfway through the
                            // first leg, while OnComplete waits for the last loop.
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
            // The fade-in takes a fifth of the slide: a 1.5s slide gives 0.3s.
            var duration = moveInfo.duration * 0.2f;
            image.SetAlpha(0);
            return image.DOAlpha(0, 1, duration)
                        .SetEase(Ease.Linear) as Tweener;
        }

        //스케일 변화
        private Tweener CreateMovingScale()
        {
            var toScale  = jumpInfo.scale;
            var duration = jumpInfo.duration;
            var loopTime = jumpInfo.loopTime;
            // Yoyo loops grow the image to toScale and back on each pair of legs, with the same
            // timing and ease as the hop.
            return image.transform.DOScale(toScale, duration).SetEase(Ease.OutCubic)
                        .SetLoops(loopTime, LoopType.Yoyo);
        }

        //FadeOut
        private Tweener CreateFadeOut()
        {
            var duration = fadeOutInfo.duration;
            // Appended after the joined group, so it waits for the longest of move, hop, alpha and
            // scale, then 0.2s more. It starts from opaque only when it plays, so the image stays
            // hidden from the fade-in setup until the sequence starts.
            return DOTween.To(a => image.SetAlpha(a), 1, 0, duration)
                        .SetEase(Ease.Linear)
                        .SetDelay(0.2f) as Tweener;
        }
    }
}
