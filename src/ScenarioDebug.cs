/*
 * Debug overlay drawn with OnGUI as a column of buttons at the left edge, from the bottom up. Four
 * presets send four timing values to OnClick; CONTINUE appears only when OnContinue is set, and
 * both CONTINUE and CLOSE destroy the overlay.
 */
using UnityEngine;
using System;

public class ScenarioDebug : SingletonMonoBehaviour<ScenarioDebug>
{
    private int w;
    private int h;

    public System.Action OnContinue;
    /// <summary>
    /// Arguments are dialogDelay, dialogSpeed, textSpeed and textDelay, in that order.
    /// </summary>
    public System.Action<float,float,float,float> OnClick;

    void Start() {
        w = Screen.width;
    }

    void OnGUI() {
        float buttonWidth = 75;
        float buttonHeight = 60;
        // Each button sits 60 higher than the one before it: on an 800-pixel screen, SKIP is at y
        // 740, then 680, 620, 560, with CONTINUE at 500 and CLOSE at 440.
        float y = Screen.height - buttonHeight;

        if (GUI.Button(new Rect(0, y, buttonWidth, buttonHeight), "SKIP")) {
            // SKIP sends all zeros.
            onClick(0f, 0f, 0f, 0f);
        }
        y -= buttonHeight;

        if (GUI.Button(new Rect(0, y, buttonWidth, buttonHeight), "HIGH SPD")) {
            onClick(.5f, .1f, .015f, .05f);
        }
        y -= buttonHeight;
        
        if (GUI.Button(new Rect(0, y, buttonWidth, buttonHeight), "DEFAULT")) {
            onClick(1.5f, .25f, .025f, .2f);
        }
        y -= buttonHeight;
        
        if (GUI.Button(new Rect(0, y, buttonWidth, buttonHeight), "SLOW")) {
            onClick(2f, .35f, .035f, .3f);
        }
        y -= buttonHeight;

        if (OnContinue != null && GUI.Button(new Rect(0, y, buttonWidth, buttonHeight), "CONTINUE")) {
            onContinue();
            Destroy(gameObject);
        }
        // y moves up even when CONTINUE is hidden, so CLOSE keeps its place and a gap is left.
        y -= buttonHeight;

        if (GUI.Button(new Rect(0, y, buttonWidth, buttonHeight), "CLOSE")) {
            Destroy(gameObject);
        }
        y -= buttonHeight;
    }

    void onContinue () {
        if (OnContinue != null) {
            OnContinue();
        }
    }

    void onClick (float dialogDelay, float dialogSpeed, float textSpeed, float textDelay) {
        if (OnClick != null) {
            OnClick(dialogDelay,dialogSpeed,textSpeed,textDelay);
        }
    }
}
