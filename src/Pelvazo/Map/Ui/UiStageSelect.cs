using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Map.Ui
{
	public class UiStageSelect : SingletonMonoBehaviour<UiStageSelect>
	{
		private UiStage focusStage;

		public UiStage FocusStage => focusStage;

		private void Start()
		{
			Image image = transform.GetComponentInChildren<Image>();
			if (image != null)
			{
				image.SetAlpha(0f);
				// Yoyo looping with int.MaxValue loops makes the tween play forward and back
				// repeatedly, in effect without end while the object lives.
				image.DOAlpha(0f, 1f, 1.45f).SetEase(Ease.OutSine).SetLoops(int.MaxValue, LoopType.Yoyo);
			}
		}

		public void SetVisible(bool visible)
		{
			gameObject.SetActive(visible);
		}

		public void SetCurrentStage(UiStage stage)
		{
			// A null stage throws here, before focusStage is assigned, so the previous focus stays
			// unchanged.
			transform.position = stage.transform.position;
			focusStage = stage;
		}
	}
}
