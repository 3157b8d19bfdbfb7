/*
 * Base popup behaviour. Opening fades in the CanvasGroup while stretching the Box child
 * vertically, and closing fades it out. The accept and cancel buttons record a return state and a
 * string before closing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SolnoTec.UI;

namespace Pelvazo.Popups
{
    public class PopupDefault : PopupHandler
    {
        protected CanvasGroup group;
        protected Transform box;
        public string UnityReturnString { get; private set; }

        public virtual void Awake()
        {
            group = GetComponent<CanvasGroup>();
            box = transform.Find("Box");

            // Both animations last 0.25 s. Alpha starts at 0, so the popup stays invisible until
            // it is opened.
            openAnimationDelay = 0.25f;
            closeAnimationDelay = 0.25f;
            group.alpha = 0;

        }

        public void SetTitle(string str)
        {

        }

        protected override IEnumerator OpenAnimation()
        {
            group.alpha = 0;
            box.localScale = new Vector3(box.localScale.x, 0, 1);
            box.gameObject.SetActive(true);

            var elapsedTime = 0.0f;
            while (elapsedTime < openAnimationDelay)
            {
                var t = elapsedTime / openAnimationDelay;
                group.alpha = Mathf.Lerp(0, 1, Mathf.SmoothStep(0, 1, t));

                // Box height eases from 0 to 0.8 rather than to 1, so the box comes to rest at 80%
                // height. At the halfway point, t = 0.5, the height is 0.4.
                var y = Mathf.Lerp(0, 1, Mathf.SmoothStep(0, 0.8f, t));
                box.localScale = new Vector3(box.localScale.x, y, 1);

                elapsedTime += Time.deltaTime;
                yield return null;
            }

            group.alpha = 1;
            box.localScale = new Vector3(box.localScale.x, 0.8f, 1);
        }

        protected override IEnumerator CloseAnimation()
        {
            var elapsedTime = 0.0f;
            while (elapsedTime < closeAnimationDelay)
            {
                var t = elapsedTime / closeAnimationDelay;
                group.alpha = Mathf.Lerp(1, 0, Mathf.SmoothStep(0, 1, t));
                elapsedTime += Time.deltaTime;
                yield return null;
            }

            // The box is hidden only after the fade ends, so the fade-out stays visible.
            box.gameObject.SetActive(false);
            group.alpha = 0;
        }

        public void ButtonAccept(string unityString = "")
        {
            // ReturnState and UnityReturnString are set before Close, so code reacting to the
            // close can read them.
            ReturnState = PopupReturnState.Accept;
            UnityReturnString = unityString;
            Close();
        }

        public void ButtonCancel(string unityString = "")
        {
            ReturnState = PopupReturnState.Cancel;
            UnityReturnString = unityString;
            Close();
        }
    }
}
