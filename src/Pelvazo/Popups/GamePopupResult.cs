/*
 * Result popup for a cleared stage. When it opens, it passes NbStars to the star animation and
 * fills the chapter image, title image, clear message and next-button text from stageInfo. This
 * fill-in is hooked to OnOpen inside Start, so stageInfo and NbStars must be set before the popup
 * opens. Its open animation grows the box to full height, not to the 80% that PopupDefault uses.
 */
using System.Collections;
using SolnoTec;
using SolnoTec.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Popups
{
    public class GamePopupResult : PopupDefault
    {
        public Image imageChapter;
        public Image imageTitle;
        public Text descr;
        public Text buttonText;
        private Animator animator;
        public int NbStars { get; set; }
        public AudioManager audioManager { get { return SingletonComponent<AudioManager>.Instance; } }
        public StageInfo stageInfo;
        /// <summary>
        /// When false, opening skips the animator's star count and reset flag but still fills the
        /// images and texts.
        /// </summary>
        public bool isNeedAnimation = true;

        public void Start()
        {
            Transform boxTransform = transform.Find("Box");
            // If the Box child or its Animator is missing, Start returns before subscribing, so
            // opening the popup fills in nothing.
            if (boxTransform == null)
            {
                Debug.LogWarning("Unable to find star animator containing GameObject");
                return;
            }

            animator = boxTransform.GetComponent<Animator>();
            if (animator == null)
            {
                Debug.LogWarning("Unable to find star animator");
                return;
            }

            OnOpen += (sender, e) =>
            {
                if (isNeedAnimation)
                {
                    animator.SetInteger("Stars", NbStars);
                    animator.SetBool("reset", true);
                }
                SetChapter();
                SetTitle();
                SetMessage();
                SetButtonText();
            };
        }

        private void SetChapter()
        {
            if (imageChapter == null)
            {
                return;
            }
            // Chapter 3 loads Images/Ui/StageInfo/popup_image_03. A missing sprite is logged and
            // the image is hidden.
            string spriteName = "popup_image_" + stageInfo.chapterId.ToString("00");
            Sprite sprite = Resources.Load<Sprite>("Images/Ui/StageInfo/" + spriteName);
            if (sprite != null)
            {
                imageChapter.sprite = sprite;
                imageChapter.SetNativeSize();
                imageChapter.DOAlpha(0, 1, 0.2f);
            }
            else
            {
                Debug.LogError("Images/Ui/" + spriteName + " was not found in resource folder.(" + this.name + ")");
                imageChapter.gameObject.SetActive(false);
            }
        }

        private void SetTitle()
        {
            if (imageTitle == null)
            {
                return;
            }
            string spriteName = "popup_text_" + stageInfo.chapterId.ToString("00");
            Sprite sprite = Resources.Load<Sprite>("Images/Ui/StageInfo/" + spriteName);
            if (sprite != null)
            {
                imageTitle.sprite = sprite;
                imageTitle.SetNativeSize();
                imageTitle.DOAlpha(0, 1, 0.2f);
            }
            else
            {
                Debug.LogError("Images/Ui/" + spriteName + " was not found in resource folder.(" + this.name + ")");
                imageTitle.gameObject.SetActive(false);
            }
        }

        private void SetButtonText()
        {
            if (buttonText == null)
            {
                return;
            }

            // A null result means there is no next stage, so the generic label is used.
            StageInfo nextInfo = SingletonMonoBehaviour<AppManager>.Instance.NextOrderStageInfo(stageInfo);

            if (nextInfo != null)
            {
                // Types S, P and R each get their own label. Any other type leaves the existing
                // button text unchanged.
                if (nextInfo.type == StageInfo.StageType.S)
                {
                    buttonText.text = "次のおはなしへ";
                }
                else if (nextInfo.type == StageInfo.StageType.P)
                {
                    buttonText.text = "次のパズルへ";
                }
                else if (nextInfo.type == StageInfo.StageType.R)
                {
                    buttonText.text = "次へ";
                }
            }
            else
            {
                buttonText.text = "次へ";
            }
        }

        private void SetMessage()
        {
            if (descr == null)
            {
                return;
            }

            // An empty or null clearMessage hides the description instead of showing a blank line.
            if (!string.IsNullOrEmpty(stageInfo.clearMessage))
            {
                descr.text = stageInfo.clearMessage;
                descr.gameObject.SetActive(true);
            }
            else
            {
                descr.gameObject.SetActive(false);
            }
        }

        protected override IEnumerator OpenAnimation()
        {
            group.alpha = 0;
            box.localScale = new Vector3(box.localScale.x, 0, 1);
            box.gameObject.SetActive(true);

            var elapsedTime = 0.0f;
            // Time.deltaTime rarely lands exactly on openAnimationDelay, so the last frame can
            // stop short. The assignments after the loop finish at full alpha and full height.
            while (elapsedTime < openAnimationDelay)
            {
                var t = elapsedTime / openAnimationDelay;
                group.alpha = Mathf.Lerp(0, 1, Mathf.SmoothStep(0, 1, t));

                var y = Mathf.Lerp(0, 1, Mathf.SmoothStep(0, 1, t));
                box.localScale = new Vector3(box.localScale.x, y, 1);

                elapsedTime += Time.deltaTime;
                yield return null;
            }

            group.alpha = 1;
            box.localScale = new Vector3(box.localScale.x, 1, 1);
        }

        public void Display(int star)
        {
            // Only logs the star count.
            Debug.Log("Displayed star " + star);
        }
    }
}
