/*
 * Draws four debug buttons that pass a star count of 0 to 3 to OnClick once, then destroy this
 * object.
 */
using System;
using Pelvazo.Common;
using UnityEngine;

public class PuzzleDebug : SingletonMonoBehaviour<PuzzleDebug> {
	private int w;
	private int h;

	public Action<int> OnClick;

	void Start() {
		w = Screen.width;
	}

	void OnGUI() {
		// At a screen width of 1000 each button is 200 by 100, with x at 300 or 500 and y at 100
		// or 200.
		float widht  = w / 5f;
		float height = widht / 2;
		if (GUI.Button(new Rect(widht * 1.5f, height, widht, height), "星0でクリア")) {
			onClick(0);
		}
		if (GUI.Button(new Rect(widht * 2.5f, height, widht, height), "星1でクリア")) {
			onClick(1);
		}
		if (GUI.Button(new Rect(widht * 1.5f, height * 2, widht, height), "星2でクリア")) {
			onClick(2);
		}
		if (GUI.Button(new Rect(widht * 2.5f, height * 2, widht, height), "星3でクリア")) {
			onClick(3);
		}
	}

	void onClick(int i) {
		if(OnClick != null) {
			OnClick(i);
			OnClick = null;
			Destroy(gameObject);
		}
	}
}
