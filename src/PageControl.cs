/*
 * Keeps a row of Toggle page indicators: it clones a hidden template or destroys extras to match a
 * page count, and switches one on to mark the current page.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PageControl : MonoBehaviour
{
    [SerializeField]
    Toggle indicatorBase;

    List<Toggle> indicators = new List<Toggle>();

        void Awake()
        {
            indicatorBase.gameObject.SetActive (false);
        }

        public void SetNumberOfPages(int number)
        {
            // Rebuilt on each call; GetComponentsInChildren with no argument skips inactive
            // objects, so the hidden template isn't counted if it is a child.
            indicators =new List<Toggle>( GetComponentsInChildren<Toggle>());
            if (indicators.Count < number)
            {
                for (int i = indicators.Count; i < number; ++i)
                {
                    Toggle indicator = GameObject.Instantiate(indicatorBase);
                    indicator.gameObject.SetActive(true);
                    // New indicators go under the template's parent, with its scale copied.
                    indicator.transform.SetParent(indicatorBase.transform.parent);
                    indicator.transform.localScale = indicatorBase.transform.localScale;
                    indicator.isOn=false;
                    indicators.Add(indicator);
                }
            }
            else if (indicators.Count > number)
            {
                // Removes indicators from the end backward, so the earlier indices stay valid.
                for (int i = indicators.Count - 1; i >= number; --i)
                {
                    GameObject.Destroy(indicators[i].gameObject);
                    indicators.RemoveAt(i);
                }
            }
 
    }

    public void SetCurrentPage(int index)
    {
            // An index out of range is ignored.
            if ((index>=0)&&(index<= indicators.Count - 1))
            {
                indicators[index].isOn = true;
            }
    }

  
}
