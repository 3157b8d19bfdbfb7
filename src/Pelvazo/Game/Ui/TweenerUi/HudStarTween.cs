/*
 * Pops a UI Image's scale, then flies it along a generated curved world-space path to a target
 * while shrinking it to half size and tweening its alpha. Start appends the pop and the flight one
 * after the other and joins the alpha and shrink tweens to the flight, so those two start with it.
 * CreatePaths builds the flight point by point: it first heads down-left or down-right, then turns
 * toward the target by a random fraction each step, so each play takes a slightly different curve.
 * The pop and the flight each call OnStepStarted and OnStepUpdated, but only the flight calls
 * OnStepCompleted.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Game.Ui.TweenerUi
{
    public class HudStarTween : TweenerBase
    {
        private readonly Image image;
        private readonly StarScaleInfo scaleInfo;
        private readonly StarMoveInfo moveInfo;

        public class StarScaleInfo
        {
            public float scale, duration;

            public StarScaleInfo(float scale, float duration)
            {
                this.scale    = scale;
                this.duration = duration;
            }
        }

        /// <summary>
        /// toPos is a world-space target, because the path starts from transform.position.
        /// isClockwise picks the first heading.
        /// </summary>
        public class StarMoveInfo
        {
            public Vector3 toPos;
            public bool isClockwise;
            public float duration;

            public StarMoveInfo(Vector3 toPos, bool isClockwise, float duration)
            {
                this.toPos       = toPos;
                this.isClockwise = isClockwise;
                this.duration    = duration;
            }
        }

        public HudStarTween(Image image, StarScaleInfo scaleInfo, StarMoveInfo moveInfo)
        {
            this.image     = image;
            this.scaleInfo = scaleInfo;
            this.moveInfo  = moveInfo;
        }

        public override void Start()
        {
            // Join attaches to the last Append, so the alpha change and the 0.5 shrink run
            // alongside the flight, not the pop. With a 0.3s pop and a 0.8s flight, they cover
            // 0.3s to 1.1s.
            currentSequence.Append(CreateScale()).Append(CreateMove());
            currentSequence.Join(CreateMovingAlpha());
            currentSequence.Join(CreateMovingScale());
        }

        //스프라이트 스케일 연출
        private Tweener CreateScale()
        {
            var alreadyTriggered = false;
            var dT = 0f;
            var toScale  = scaleInfo.scale;
            var duration = scaleInfo.duration;
            return image.transform.DOScale(toScale, duration).SetEase(Ease.OutCubic)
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
                ;
        }

        //알파값 변화
        private Tweener CreateMovingAlpha()
        {
            var duration = moveInfo.duration;
            image.SetAlpha(1);
            return image.DOAlpha(1, 0.9f, duration)
                        .SetEase(Ease.Linear) as Tweener;
        }

        //스케일 변화
        private Tweener CreateMovingScale()
        {
            var duration = moveInfo.duration;
            return image.transform.DOScale(0.5f, duration).SetEase(Ease.Linear);
        }

        private Tweener CreateMove()
        {
            var alreadyTriggered = false;
            var dT = 0f;
            var duration    = moveInfo.duration;
            var isClockwise = moveInfo.isClockwise;
            var toPos       = moveInfo.toPos;
            // The start point is read when Start builds the sequence, before the pop plays. The
            // pop only scales, so the position is unchanged when the flight begins.
            var fromPos     = image.transform.position;
            // Float Random.Range can return either end, 0.09 to 0.14. The int overload excludes
            // its upper bound, so space is 17 to 23 units per step.
            var angleVelocity = Random.Range(0.090f, 0.14f);
            var space         = Random.Range(17, 24);
            // InCubic makes the star start slowly and speed up toward the target.
            return image.transform.DOPath(CreatePaths(fromPos, toPos, angleVelocity, space, isClockwise), duration, PathType.Linear, PathMode.Full3D, 10)
                       .SetEase(Ease.InCubic)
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

        private const int PATH_MAX = 100;
        private static Vector3[] CreatePaths(Vector3 from, Vector3 to, float angleVelocity, float space,
                                             bool   isClockwise = true)
        {
            // 225° points down-left and 315° down-right, so the path first dips below the start
            // before turning. With space 20, the first step moves about 14.1 sideways and 14.1
            // down.
            var angle = (isClockwise ? 225f : 315f) * Mathf.Deg2Rad;
            var posList = new List<Vector3>();
            while (true)
            {
                from.x += Mathf.Cos(angle) * space;
                from.y += Mathf.Sin(angle) * space;
                // A point is kept only while the walk is still below the target and has fewer than
                // 100 points. The step that reaches or passes to.y is dropped, so the array holds
                // at most 101 points. If the first step already lands at or above to.y, the path
                // is only to.
                if (posList.Count < PATH_MAX && from.y < to.y)
                {
                    posList.Add(from);
                    var goalAngle = Mathf.Atan2(to.y - from.y, to.x - from.x);
                    // LerpAngle turns the heading the shortest way toward the target by
                    // angleVelocity of the gap. With a 100° gap and 0.1, the heading turns 10°
                    // this step.
                    angle = Mathf.LerpAngle(angle * Mathf.Rad2Deg, goalAngle * Mathf.Rad2Deg, angleVelocity) * Mathf.Deg2Rad;
                    continue;
                }

                break;
            }

            // Intermediate points keep the start's z; only this final point carries to.z.
            posList.Add(to);
            return posList.ToArray();
        }
    }
}
