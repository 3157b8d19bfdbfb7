/*
 * Shows the app version in red on a screen-space overlay canvas. Awake adds the Canvas and Text to
 * this object, and Start fills in VersionNumber.Version and applies sortOrder.
 */
using UnityEngine;
using UnityEngine.UI;


namespace Pelvazo.Version
{

    public class VersionDisplay : MonoBehaviour
    {

        Canvas canvas;
        Text textElement;

        /// <summary>
        /// Canvas sorting order; the default short.MaxValue draws it above canvases with a lower
        /// order.
        /// </summary>
        public short sortOrder = short.MaxValue;


        void Awake()
        {
            canvas = gameObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            textElement = gameObject.AddComponent<Text>();
            textElement.transform.SetParent(canvas.transform);
        }


        void Start()
        {
            textElement.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            textElement.color = Color.red;
            canvas.sortingOrder = sortOrder;
            textElement.text = VersionNumber.Version;
        }


        /// <summary>
        /// Activates or hides the whole GameObject, since the canvas lives on it.
        /// </summary>
        public void Show(bool toggle = true)
        {
            canvas.gameObject.SetActive(toggle);
        }

    }
}
