/*
 * Debug overlay with one button, one button-height from the top, that calls OnClick and then
 * clears it, so each assigned handler fires only once.
 */
using UnityEngine;
using System;

public class StageDebug : SingletonMonoBehaviour<StageDebug>
{
    int w, h;
    public Action OnClick;

    void Start () {
        w = Screen.width;
    }

    void OnGUI () {
        float width = w / 4f;
        float height = width / 2f;

        if (GUI.Button (new Rect (0, height, width, height), "全ステージ解放")) {
            onClick ();
        }
    }

    private void onClick(){

        if(OnClick != null){
            OnClick();

            OnClick = null;
        }

    }
}
