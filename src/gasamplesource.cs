/*
 * Test component that draws four buttons: two log events with different actions and labels, two
 * log screens with different names.
 */
using UnityEngine;

public class gasamplesource : MonoBehaviour {
    /// <summary>
    /// Looked up on every access rather than cached in a field.
    /// </summary>
    private GoogleAnalyticsV4 GA
    {
        get
        {
            return GoogleAnalyticsV4.getInstance();
        }
    }

    void OnGUI()
    {
        if(GUI.Button(new Rect(0, 0, 100, 100), "FF"))
        {
            GA.LogEvent("test", "testAction", "testlabel", 0);
        }
        if (GUI.Button(new Rect(0, 100, 100, 100), "FF"))
        {
            GA.LogEvent("test", "testAction1", "testlabel2", 0);
        }

        if (GUI.Button(new Rect(0, 300, 100, 100), "vvv"))
        {
            GA.LogScreen("teset screen");
        }
        if (GUI.Button(new Rect(0, 400, 100, 100), "vvv"))
        {
            GA.LogScreen("teset screen 2");
        }
    }
}
