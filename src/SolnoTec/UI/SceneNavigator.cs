using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace SolnoTec.UI
{
    /// <summary>
    /// Opens a view by name: the scene of that name loads and reads the view's arguments from
    /// OpenArgs. A view with an entry in Views is opened by that entry instead (e.g. "MapView").
    /// Each open replaces the current scene, so popStack and clearStack change nothing here.
    /// </summary>
    public class SceneNavigator : UnityEngine.MonoBehaviour
    {
        public static readonly Dictionary<string, Action> Views = new Dictionary<string, Action>();

        public static object OpenArgs { get; private set; }

        public void Open(string viewName, object openArgs, bool popStack = false, bool clearStack = false)
        {
            OpenArgs = openArgs;
            Action open;
            if (Views.TryGetValue(viewName, out open))
                open();
            else
                SceneManager.LoadScene(viewName);
        }
    }
}
