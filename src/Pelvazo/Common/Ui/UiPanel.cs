using System;
using UnityEngine;
using DG.Tweening;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// A full-screen panel stacked on UiPanelView. The first enter slides it in from the right and then
	/// calls OnFirstEnterFinished; a covered panel slides out to the left and is deactivated, and slides
	/// back when uncovered; the last exit slides it out to the right, calls OnExited and destroys it.
	/// With animate false there is no slide. The back button calls OnBack, which raises onBack.
	/// </summary>
	public class UiPanel : MonoBehaviour
	{
		const float DURATION = 0.3f;

		public Action onBack;
		public Action OnExited;

		Tween tween;

		protected virtual void Awake() { }

		protected virtual void Start() { }

		public virtual void Show()
		{
			UiPanelView.Instance.AddPanel(this);
		}

		public virtual void OnBack()
		{
			if (onBack != null) onBack();
		}

		public virtual void StartFirstEnterAnimation(bool animate = true)
		{
			Slide(Width(), 0f, animate, OnFirstEnterFinished);
		}

		public virtual void StartBackEnterAnimation(bool animate = true)
		{
			gameObject.SetActive(true);
			Slide(-Width(), 0f, animate, null);
		}

		public virtual void StartBackExitAnimation(bool animate = true)
		{
			Slide(0f, -Width(), animate, () => gameObject.SetActive(false));
		}

		public virtual void StartLastExitAnimation(bool animate = true)
		{
			Slide(0f, Width(), animate, () => {
				if (OnExited != null) OnExited();
				Destroy(gameObject);
			});
		}

		public virtual void OnFirstEnterFinished() { }

		void Slide(float from, float to, bool animate, Action onComplete)
		{
			if (tween != null) tween.Kill();
			tween = null;
			transform.SetLocalPositionX(animate ? from : to);
			if (!animate)
			{
				if (onComplete != null) onComplete();
				return;
			}
			tween = transform.DOLocalMoveX(to, DURATION).OnComplete(() => {
				tween = null;
				if (onComplete != null) onComplete();
			});
		}

		static float Width()
		{
			UiPanelView view = UiPanelView.Instance;
			return view.GetCanvasScaler() != null ? view.GetWidth() : Screen.width;
		}
	}
}
