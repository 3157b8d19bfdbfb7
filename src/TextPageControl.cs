/*
 * Shows the page position in a UI Text as "page / total", rewritten whenever either setter runs,
 * and blanks it when the page count is zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextPageControl : MonoBehaviour
{
    [SerializeField]
    private Text text;

    private int current;
    private int count = 1;

    public void SetNumberOfPages(int number)
    {
        this.count = number;
        this.UpdateText();
    }

    public void SetCurrentPage(int index)
    {
        this.current = index;
        this.UpdateText();
    }

    private void UpdateText()
    {
        if (this.count == 0)
        {
            this.text.text = string.Empty;
        }
        else
        {
            // The stored index is zero-based, so index 0 of 5 pages reads "1 / 5".
            this.text.text = (this.current + 1).ToString() + " / " + this.count.ToString();
        }
    }
}
