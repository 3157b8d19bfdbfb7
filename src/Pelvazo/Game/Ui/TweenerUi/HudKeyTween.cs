namespace Pelvazo.Game.Ui.TweenerUi
{
    #region using

    using System.Collections.Generic;
    using DG.Tweening;
    using UnityEngine;
    using UnityEngine.UI;

    #endregion

    /// <summary>
    /// 열쇠를 획득하였을 때 열쇠가 자유롭게 날아가는 연출을 만들어줍니다.
    /// </summary>
    public class HudKeyTween : TweenerBase
    {
        /// <summary>
        /// 경로의 정밀도를 위한 상수입니다.
        /// </summary>
        private const int PATH_MAX = 100;

        /// <summary>
        /// 이펙트를 실행할 이미지입니다.
        /// </summary>
        private Image image;

        /// <summary>
        /// 스케일 이펙트의 정보입니다.
        /// </summary>
        private KeyScaleInfo scaleInfo;

        /// <summary>
        /// 이동 이펙트의 정보입니다.
        /// </summary>
        private KeyMoveInfo moveInfo;

        /// <summary>
        /// 회전 이펙트의 정보입니다.
        /// </summary>
        private KeyRotateInfo rotateInfo;

        /// <summary>
        /// 트위너의 생성자입니다.
        /// </summary>
        /// <param name="image">이펙트를 실행할 이미지입니다.</param>
        /// <param name="scaleInfo">스케일 이펙트의 정보입니다.</param>
        /// <param name="moveInfo">이동 이펙트의 정보입니다.</param>
        /// <param name="rotateInfo">회전 이펙트의 정보입니다.</param>
        public HudKeyTween(Image image, KeyScaleInfo scaleInfo, KeyMoveInfo moveInfo, KeyRotateInfo rotateInfo)
        {
            this.image = image;
            this.scaleInfo = scaleInfo;
            this.moveInfo = moveInfo;
            this.rotateInfo = rotateInfo;
        }

        /// <summary>
        /// 실행을 위한 시퀀스를 셋팅합니다.
        /// </summary>
        public override void Start()
        {
            // Scale runs first, then the move and the shrink to 0.605 run together, then the
            // rotation runs last.
            this.currentSequence.Append(this.CreateScale()).Append(this.CreateMove()).Join(this.CreateMovingScale()).Append(this.CreateRotate());
        }

        /// <summary>
        /// 스케일 이펙트의 트위너를 생성해서 리턴합니다.
        /// </summary>
        /// <returns>스케일 이펙트의 트위너</returns>
        private Tweener CreateScale()
        {
            bool alreadyTriggered = false;
            float dT = 0;
            float scaleX = this.scaleInfo.scale;
            float duration = this.scaleInfo.duration;
            return this.image.transform.DOScale(scaleX, duration).SetEase(Ease.OutCubic)
                    .OnStart(() =>
                    {
                        this.OnStepStarted();
                    })
                    .OnUpdate(() =>
                    {
                        dT += Time.deltaTime;
                        // OnStepUpdated fires once when the summed frame time reaches half the
                        // duration, for example after 0.25 s of a 0.5 s step.
                        if (!alreadyTriggered && dT >= duration / 2f)
                        {
                            this.OnStepUpdated();
                            alreadyTriggered = true;
                        }
                    });
        }

        /// <summary>
        /// 이동 이펙트 도중에 같이 실행되는 스케일 이펙트의 트위너를 생성해서 리턴합니다.
        /// </summary>
        /// <returns>스케일 이펙트의 트위너</returns>
        private Tweener CreateMovingScale()
        {
            float duration = this.moveInfo.duration;
            // This tween ends at a fixed scale of 0.605 over the move duration, whatever scale the
            // first step reached.
            return this.image.transform.DOScale(0.605f, duration).SetEase(Ease.Linear);
        }

        /// <summary>
        /// 이동 이펙트의 트위너를 생성해서 리턴합니다.
        /// </summary>
        /// <returns>이동 이펙트의 트위너</returns>
        private Tweener CreateMove()
        {
            bool alreadyTriggered = false;
            float dT = 0;
            // The random turn rate and step length make each flight path a little different.
            float angleVelocity = Random.Range(0.09f, 0.14f);
            float space = Random.Range(17, 24);
            Vector3 from = this.image.transform.position;
            Vector3 to = this.moveInfo.toPos;
            bool isClockwise = this.moveInfo.isClockwise;
            float duration = this.moveInfo.duration;
            // DOPath receives the list of points built by CreatePaths, with the target always as
            // the last point.
            return this.image.transform.DOPath(HudKeyTween.CreatePaths(from, to, angleVelocity, space, isClockwise), duration, PathType.Linear, PathMode.Full3D, 10)
                .SetEase(Ease.InCubic)
                    .OnStart(() =>
                    {
                        this.OnStepStarted();
                    })
                    .OnUpdate(() =>
                    {
                        dT += Time.deltaTime;
                        if (!alreadyTriggered && dT >= duration / 2f)
                        {
                            this.OnStepUpdated();
                            alreadyTriggered = true;
                        }
                    });
        }

        /// <summary>
        /// 이동 이펙트의 경로점을 만들어 리턴합니다.
        /// </summary>
        /// <param name="from">출발</param>
        /// <param name="to">도착</param>
        /// <param name="angleVelocity">각속도 : 곡률</param>
        /// <param name="space">간격</param>
        /// <param name="isClockwise">시계방향 운동</param>
        /// <returns>이동 이펙트의 경로점</returns>
        private static Vector3[] CreatePaths(Vector3 from, Vector3 to, float angleVelocity, float space, bool isClockwise = true)
        {
            // PI/2 = 90 : PI/4 = 45 : 5 * PI/4 = 225 : 7 * PI/4 = 315
            float angle = (isClockwise ? 225 : 315) * Mathf.Deg2Rad;
            List<Vector3> points = new List<Vector3>(); ;

            // 마지막 점은 강제로 세팅함 (channel 0/minmax 안드로이드에서 에러)
            while (true)
            {
                // Each step moves the point by space units along the current heading; with space
                // 20 and 225 degrees the first step is about (-14.1, -14.1).
                Vector3 setPos = from;
                setPos.x += Mathf.Cos(angle) * space;
                setPos.y += Mathf.Sin(angle) * space;
                from = setPos;

                // Points are added only while there are fewer than 100 and the new point is still
                // below the target in y; a target at or below the start y gives a path holding
                // only the target.
                if (points.Count < PATH_MAX && setPos.y < to.y)
                {
                    points.Add(setPos);
                    float dirAngle = Mathf.Atan2(to.y - from.y, to.x - from.x);
                    // The heading turns a fraction angleVelocity of the way toward the target each
                    // step, so 0.1 removes a tenth of the remaining angle gap.
                    angle = Mathf.LerpAngle(angle * Mathf.Rad2Deg, dirAngle * Mathf.Rad2Deg, angleVelocity) * Mathf.Deg2Rad;
                }
                else
                {
                    break;
                }
            }

            // The target is always added last, whether the loop stopped on height or on the
            // 100-point limit.
            points.Add(to);

            return points.ToArray();
        }

        /// <summary>
        /// 회전 이펙트를 만들어서 리턴합니다.
        /// </summary>
        /// <returns>회전 이펙트</returns>
        private Tweener CreateRotate()
        {
            bool alreadyTriggered = false;
            float dT = 0;
            Vector3 endValue = this.rotateInfo.endValue;
            float duration = this.rotateInfo.duration;
            // LocalAxisAdd adds endValue to the current local rotation rather than rotating to an
            // absolute angle.
            return this.image.transform.DORotate(endValue, duration, RotateMode.LocalAxisAdd).SetEase(Ease.Linear)
                    .OnStart(() =>
                    {
                        this.OnStepStarted();
                    })
                    .OnUpdate(() =>
                    {
                        dT += Time.deltaTime;
                        if (!alreadyTriggered && dT >= duration / 2f)
                        {
                            this.OnStepUpdated();
                            alreadyTriggered = true;
                        }
                    })
                    .OnComplete(() =>
                    {
                        // Only the rotation reports completion, so OnStepCompleted fires once, at
                        // the end of the whole sequence.
                        this.OnStepCompleted();
                    });
        }

        /// <summary>
        /// 스케일 이펙트 정보를 저장하기 위한 구조체입니다.
        /// </summary>
        public class KeyScaleInfo
        {
            public float scale;
            public float duration;

            public KeyScaleInfo(float scale, float duration)
            {
                this.scale = scale;
                this.duration = duration;
            }
        }

        /// <summary>
        /// 이동 이펙트 정보를 저장하기 위한 구조체입니다.
        /// </summary>
        public class KeyMoveInfo
        {
            public Vector3 toPos;
            public bool isClockwise;
            public float duration;

            public KeyMoveInfo(Vector3 toPos, bool isClockwise, float duration)
            {
                this.toPos = toPos;
                this.isClockwise = isClockwise;
                this.duration = duration;
            }
        }

        /// <summary>
        /// 회전 이펙트 정보를 저장하기 위한 구조체입니다.
        /// </summary>
        public class KeyRotateInfo
        {
            public Vector3 endValue;
            public float duration;

            public KeyRotateInfo(Vector3 endValue, float duration)
            {
                this.endValue = endValue;
                this.duration = duration;
            }
        }
    }
}
