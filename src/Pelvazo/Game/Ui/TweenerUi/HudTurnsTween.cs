/*
 * Plays a two-step pulse on a HUD transform. It first scales to scale1 with an easing-out curve,
 * then to scale2 with an easing-in curve, and each step takes the same duration from a
 * TurnsScaleInfo. Start appends both steps to the inherited currentSequence in that order. Each
 * step calls OnStepStarted when it starts and OnStepUpdated once at its midpoint, while
 * OnStepCompleted is called only when the second step finishes.
 */
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;
using DG.Tweening;
using UnityEngine;

namespace Pelvazo.Game.Ui.TweenerUi {
    public class HudTurnsTween : TweenerBase
    {
        private Transform transform;
        private TurnsScaleInfo scaleInfo;

        public HudTurnsTween(Transform transform, TurnsScaleInfo scaleInfo)
        {
            this.transform = transform;
            this.scaleInfo = scaleInfo;
        }

        public override void Start()
        {
            // The order matters here, because the second step carries the only OnComplete
            // callback.
            currentSequence.Append(CreateScale1());
            currentSequence.Append(CreateScale2());
        }

        private Tweener CreateScale1()
        {
            bool alreadyTriggered = false;
            // Elapsed time is summed from frame deltas and captured per tween, so each step keeps
            // its own timer and its own trigger flag.
            float dT = 0f;
            float scale = scaleInfo.scale1;
            float duration = scaleInfo.duration;

            return transform.transform.DOScale(scale, duration).SetEase(Ease.OutSine)
                .OnStart(() => {
                    OnStepStarted();
                })
                .OnUpdate(() => {
                    dT += Time.deltaTime;
                    // Fires once when half the step has elapsed; for example, a duration of 0.4
                    // triggers on the first frame where dT is at or above 0.2.
                    if (!alreadyTriggered && dT >= duration / 2)
                    {
                        OnStepUpdated();
                        alreadyTriggered = true;
                    }
                });

        }

        private Tweener CreateScale2()
        {
            bool alreadyTriggered = false;
            float dT = 0f;
            float scale = scaleInfo.scale2;
            float duration = scaleInfo.duration;

            return transform.transform.DOScale(scale, duration).SetEase(Ease.InSine)
                .OnStart(() => {
                    OnStepStarted();
                })
                .OnUpdate(() => {
                    dT += Time.deltaTime;
                    if (!alreadyTriggered && dT >= duration / 2)
                    {
                        OnStepUpdated();
                        alreadyTriggered = true;
                    }
                })
                .OnComplete(() => {
                    OnStepCompleted();
                });

        }

        /// <summary>
        /// Plain holder for the two target scales and the per-step duration in seconds, shared by
        /// both steps.
        /// </summary>
        public class TurnsScaleInfo
        {
            public float scale1;
            public float scale2;
            public float duration;

            public TurnsScaleInfo(float scale1, float scale2, float duration)
            {
                this.scale1 = scale1;
                this.scale2 = scale2;
                this.duration = duration;
            }
        }

    }

}
