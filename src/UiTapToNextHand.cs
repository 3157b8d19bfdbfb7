/*
 * Fades the tap hand in over 0.2 s, then rocks it 10 degrees back and forth about its local axis,
 * looping practically forever.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UiTapToNextHand : MonoBehaviour 
{
	public Image tap;
	private Tween tween;

	void Start () 
	{
		tap.SetAlpha(0);
		tap.DOAlpha(0, 1, 0.2f).SetEase(Ease.OutCubic);
		tween = tap.rectTransform.DORotate(new Vector3(0,0,10), 0.66f, RotateMode.LocalAxisAdd);
		tween.SetEase(Ease.InOutCubic);
		tween.SetLoops(int.MaxValue, LoopType.Yoyo);
	}
}
