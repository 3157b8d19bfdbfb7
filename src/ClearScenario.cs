/*
 * Shows a button whose label is set by Init; one tap invokes OnNext once, and AnimateScroll
 * scrolls by the fixed 250 Height.
 */
using UnityEngine;
using Weltanix;
using System.Collections;
using UnityEngine.UI;

public class ClearScenario : DialogGroup {

    public static readonly float Height = 250;

    public delegate void OnNextHandler();
    public event OnNextHandler OnNext;

    public void Init(string title) {
        var buttonText = this.transform.FindChild("ButtonNext/Text").GetComponent<Text>();
        buttonText.text = title;
    }

    public void ButtonNext () {
        if (OnNext != null) {
            OnNext();
            // The handler is cleared after it runs, so further taps do nothing until a new handler
            // is added.
            OnNext = null;
        }
    }

    public IEnumerator AnimateScroll () {
        yield return AnimateScroll(Height, 0.3f);
    }
}
