/*
 * A base UI component that caches its RectTransform on first use, which RequireComponent makes
 * sure exists, and has a Title that is empty by default and whose setter ignores the value, for
 * subclasses to override.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class ViewController : MonoBehaviour
{
    private RectTransform cachedRectTransform;
    public RectTransform CachedRectTransform
    {
        get
        {
            if (cachedRectTransform == null)
            {
                cachedRectTransform = GetComponent<RectTransform>();
            }
            return cachedRectTransform;
        }
    }

    public virtual string Title
    {
        get
        {
            return string.Empty;
        }
        set
        {
            // void.
        }
    }
}
