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
			// Only the first Image found under this object fades.
			Image componentInChildren = base.transform.GetComponentInChildren<Image>();
			if (componentInChildren != null)
			{
				componentInChildren.SetAlpha(0f);
				// int.MaxValue Yoyo loops fade the highlight in and out practically forever.
				componentInChildren.DOAlpha(0f, 1f, 1.45f).SetEase(Ease.OutSine).SetLoops(int.MaxValue, LoopType.Yoyo);
			}
		}

		public void SetVisible(bool flag)
		{
			base.gameObject.SetActive(flag);
		}

		public void SetCurrentStage(UiStage stage)
		{
			// stage must be non-null.
			base.transform.position = stage.transform.position;
			focusStage = stage;
		}
	}
}
