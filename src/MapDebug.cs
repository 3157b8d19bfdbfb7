/*
 * Draws a debug overlay with two immediate-mode GUI buttons sized from the screen width. The first
 * forwards presses to whatever handler is assigned to OnClick. The second shows whether
 * AdfuriManager reports a movie ad ready, and plays it only when it does.
 */
using System;
using UnityEngine;
using Pelvazo.Common.Ui;
using Pelvazo.Common.Asset;
using Pelvazo.Common.Audio;
using Pelvazo.Title.Ui;
using UniRx.Triggers;
using UniRx;
using DG.Tweening;
using UnityEngine.UI;

public class MapDebug : SingletonMonoBehaviour<MapDebug>
{
    int w, h;
    public System.Action OnClick;

    void Start () {
        w = Screen.width;
    }

    void OnGUI () {
        // Screen width is read once in Start. With a 1080-pixel width each button is 270 by 135
        // and sits 202.5 pixels from the top.
        float width = w / 4f;
        float height = width / 2f;

        if (GUI.Button (new Rect (0, height*3/2f, width, height), "1000コイン追加")) {
            onClick ();
        }

        string label = "ad";
        if(SingletonMonoBehaviour<AdfuriManager>.Instance.IsReadyMovie){
            label += ": OK";
        }else{
            label += ": NO";
        }

        if (GUI.Button (new Rect (width*3/2f, height*3/2f, width, height), label)) {
            if(SingletonMonoBehaviour<AdfuriManager>.Instance.IsReadyMovie){
                SingletonMonoBehaviour<AdfuriManager>.Instance.PlayAdMovie();
            }
        }

    }

    private void onClick(){

        if(OnClick != null){

            OnClick();

        }

    }
}
