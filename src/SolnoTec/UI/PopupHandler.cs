using System;
using System.Collections;
using UnityEngine;

namespace SolnoTec.UI
{
    /// <summary>
    /// Base of the popups: Open and Close run the subclass's animation as a coroutine and report
    /// each state change. OnOpen comes after the open animation, OnClosed after the close one.
    /// </summary>
    public class PopupHandler : MonoBehaviour
    {
        protected float openAnimationDelay;
        protected float closeAnimationDelay;

        public PopupReturnState ReturnState { get; protected set; }
        public PopupState State { get; private set; }

        public event EventHandler OnOpening, OnOpen, OnClosed, OnStateChanged;

        /// <summary>
        /// Shows or hides the popup at once, without animation.
        /// </summary>
        public bool Visible
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }

        public void Open()
        {
            ReturnState = PopupReturnState.Null;
            SetState(PopupState.Opening, OnOpening);
            gameObject.SetActive(true);
            StartCoroutine(Run(OpenAnimation(), PopupState.Open, OnOpen));
        }

        public void Close()
        {
            SetState(PopupState.Closing, null);
            StartCoroutine(Run(CloseAnimation(), PopupState.Closed, OnClosed));
        }

        protected virtual IEnumerator OpenAnimation()
        {
            yield return new WaitForSeconds(openAnimationDelay);
        }

        protected virtual IEnumerator CloseAnimation()
        {
            yield return new WaitForSeconds(closeAnimationDelay);
        }

        private IEnumerator Run(IEnumerator animation, PopupState end, EventHandler handler)
        {
            yield return animation;
            SetState(end, handler);
        }

        private void SetState(PopupState state, EventHandler handler)
        {
            State = state;
            if (handler != null)
                handler(this, EventArgs.Empty);
            if (OnStateChanged != null)
                OnStateChanged(this, EventArgs.Empty);
        }
    }
}
