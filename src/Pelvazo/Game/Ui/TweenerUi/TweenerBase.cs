using System;
using DG.Tweening;

namespace Pelvazo.Game.Ui.TweenerUi
{
    /// <summary>
    /// Base of the view tweens: one sequence per tween, created here; subclasses fill it in Start.
    /// SequenceStarted/SequenceFinished come from the sequence's own start and completion, so a
    /// Kill(true) still raises SequenceFinished.
    /// </summary>
    public abstract class TweenerBase
    {
        protected Sequence currentSequence;

        public event EventHandler SequenceStarted, SequenceFinished, StepStarted, StepUpdated, StepCompleted;

        protected TweenerBase()
        {
            currentSequence = DOTween.Sequence();
            currentSequence.OnStart(() => Raise(SequenceStarted));
            currentSequence.OnComplete(() => Raise(SequenceFinished));
        }

        public abstract void Start();

        public void Kill(bool complete = false)
        {
            currentSequence.Kill(complete);
        }

        public void Pause()
        {
            currentSequence.Pause();
        }

        public void Resume()
        {
            currentSequence.Play();
        }

        protected void OnStepStarted() { Raise(StepStarted); }

        protected void OnStepUpdated() { Raise(StepUpdated); }

        protected void OnStepCompleted() { Raise(StepCompleted); }

        void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
