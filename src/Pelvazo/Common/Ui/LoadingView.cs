using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UniRx;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// A full-screen veil that blocks input while something loads. Show fades the veil in to
	/// option.color with the view of option.type, calls onFadeInFinished, waits for option.observable
	/// (if any), loads the scene asked by LoadScene (the last one asked wins), and hides when autoHide.
	/// Hide fades out and calls onFadeOutFinished. Reset hides at once.
	/// </summary>
	public class LoadingView : SingletonMonoBehaviour<LoadingView>
	{
		public class Option
		{
			/// <summary>The order is that of the scenario JSON's "loadingType" numbers (default 2).</summary>
			public enum LoadingType { NONE, SCENE, NOW_LOADING, FAST, LATE, IMAGE, WHITE }

			public LoadingType type = LoadingType.NOW_LOADING;
			public Color color = Color.clear;
			public bool autoHide = true;
			public IObservable<Unit> observable;
			public Action onFadeInFinished;
			public Action onFadeOutFinished;
		}

		const float FADE = 0.3f;
		const float FADE_FAST = 0.15f;
		const float FADE_LATE = 1.0f;

		[SerializeField] Image veil;
		[SerializeField] UiSceneLoading sceneLoading;
		[SerializeField] GameObject nowLoading;
		[SerializeField] GameObject image;
		[SerializeField] GameObject white;

		Option option;
		bool shown;
		string pendingScene;
		Tween tween;
		IDisposable waiting;

		protected override void Awake()
		{
			base.Awake();
			HideViews();
		}

		public void Show()
		{
			Show(new Option());
		}

		public void Show(Option option)
		{
			Stop();
			this.option = option;
			shown = true;
			veil.gameObject.SetActive(true);
			veil.raycastTarget = true;
			sceneLoading.gameObject.SetActive(option.type == Option.LoadingType.SCENE);
			nowLoading.SetActive(option.type == Option.LoadingType.NOW_LOADING);
			image.SetActive(option.type == Option.LoadingType.IMAGE);
			white.SetActive(option.type == Option.LoadingType.WHITE);
			if (option.type == Option.LoadingType.SCENE) sceneLoading.StartLoading();

			veil.color = new Color(option.color.r, option.color.g, option.color.b, 0f);
			tween = veil.DOAlpha(0f, option.color.a, FadeTime(option.type)).OnComplete(OnFadeIn);
		}

		public void LoadScene(string sceneName, Option option)
		{
			pendingScene = sceneName;
			Show(option);
		}

		/// <summary>A scene load in progress is not hidden: the new scene hides the veil.</summary>
		public void Hide()
		{
			if (!shown || pendingScene != null) return;
			Stop();
			shown = false;
			Option current = option;
			tween = veil.DOAlpha(veil.color.a, 0f, FadeTime(current.type)).OnComplete(() => {
				tween = null;
				HideViews();
				if (current.onFadeOutFinished != null) current.onFadeOutFinished();
			});
		}

		public void Reset()
		{
			Stop();
			shown = false;
			pendingScene = null;
			HideViews();
		}

		void OnFadeIn()
		{
			tween = null;
			Option current = option;
			if (current.onFadeInFinished != null) current.onFadeInFinished();
			if (current.observable != null)
			{
				waiting = current.observable.Subscribe(_ => {
					waiting = null;
					Loaded(current);
				});
			}
			else
			{
				Loaded(current);
			}
		}

		void Loaded(Option current)
		{
			if (current != option || !shown) return;
			if (pendingScene != null)
			{
				string scene = pendingScene;
				pendingScene = null;
				SceneManager.LoadScene(scene);
			}
			if (current.autoHide) Hide();
		}

		void Stop()
		{
			if (tween != null) tween.Kill();
			tween = null;
			if (waiting != null) waiting.Dispose();
			waiting = null;
		}

		void HideViews()
		{
			veil.gameObject.SetActive(false);
			sceneLoading.gameObject.SetActive(false);
			nowLoading.SetActive(false);
			image.SetActive(false);
			white.SetActive(false);
		}

		static float FadeTime(Option.LoadingType type)
		{
			return type == Option.LoadingType.FAST ? FADE_FAST : type == Option.LoadingType.LATE ? FADE_LATE : FADE;
		}
	}
}
