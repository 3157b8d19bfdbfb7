using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// A modal popup: Show puts it under UiPanelView's dialog parent and plays the visible animation
	/// (then OnVisivleAnimationFinished); Dismiss plays the hide animation, then OnHideAnimationFinished
	/// invokes OnDismiss once and destroys the dialog. A tap outside the frame (outsideCancelButton, if
	/// the prefab has one) dismisses it.
	/// </summary>
	public class UiDialog : MonoBehaviour
	{
		const float DURATION = 0.2f;
		const float SMALL_SCALE = 0.8f;

		public Action OnDismiss;

		[SerializeField]
		protected Button outsideCancelButton;

		bool dismissing;
		Tween tween;

		protected virtual void Awake()
		{
			if (outsideCancelButton != null) outsideCancelButton.onClick.AddListener(Dismiss);
		}

		protected virtual void OnDestroy()
		{
			if (tween != null) tween.Kill();
		}

		public virtual void Show()
		{
			transform.SetParent(UiPanelView.Instance.dialogParent, false);
			transform.SetAsLastSibling();
			gameObject.SetActive(true);
			StartVisivleAnimation();
		}

		public virtual void Dismiss()
		{
			if (dismissing) return;
			dismissing = true;
			StartHideAnimation();
		}

		public virtual void StartVisivleAnimation(bool animate = true)
		{
			Scale(SMALL_SCALE, 1f, animate, OnVisivleAnimationFinished);
		}

		public virtual void OnVisivleAnimationFinished() { }

		public virtual void StartHideAnimation(bool animate = true)
		{
			Scale(1f, SMALL_SCALE, animate, OnHideAnimationFinished);
		}

		public virtual void OnHideAnimationFinished()
		{
			Action onDismiss = OnDismiss;
			OnDismiss = null;
			if (onDismiss != null) onDismiss();
			Destroy(gameObject);
		}

		void Scale(float from, float to, bool animate, Action onComplete)
		{
			if (tween != null) tween.Kill();
			tween = null;
			transform.localScale = Vector3.one * (animate ? from : to);
			if (!animate)
			{
				onComplete();
				return;
			}
			tween = transform.DOScale(to, DURATION).OnComplete(() => {
				tween = null;
				onComplete();
			});
		}
	}
}
