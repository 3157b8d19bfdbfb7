using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Sits on the scroll/zoom root of a map: one finger drags the content, two fingers pinch-zoom it,
/// and SetFocus moves it so that a child object is centred.
/// </summary>
public class PinchScalingManager : MonoBehaviour
{
	public float minScale = 0.5f;
	public float maxScale = 2f;

	Tween tween;
	Vector3 lastPointer;
	float lastPinch;

	void Update()
	{
		if (Input.touchCount == 2)
		{
			float pinch = (Input.GetTouch(0).position - Input.GetTouch(1).position).magnitude;
			if (0 < lastPinch)
			{
				float scale = Mathf.Clamp(transform.localScale.x * pinch / lastPinch, minScale, maxScale);
				transform.localScale = new Vector3(scale, scale, 1);
			}
			lastPinch = pinch;
			return;
		}
		lastPinch = 0;
		if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0))
		{
			transform.localPosition += Input.mousePosition - lastPointer;
		}
		lastPointer = Input.mousePosition;
	}

	/// <summary>
	/// Centres target: at once, or over duration seconds when animate. onComplete(target) runs delay
	/// seconds after the move ends.
	/// </summary>
	public void SetFocus(GameObject target, bool animate, float duration = 0.3f, float delay = 0f, Action<GameObject> onComplete = null)
	{
		if (tween != null) tween.Kill();
		Vector3 offset = transform.InverseTransformPoint(target.transform.position);
		Vector3 to = -Vector3.Scale(offset, transform.localScale);
		to.z = transform.localPosition.z;
		if (animate)
		{
			tween = transform.DOLocalMove(to, duration, false).SetEase(Ease.OutQuad);
		}
		else
		{
			transform.localPosition = to;
			duration = 0;
		}
		if (onComplete != null)
		{
			DOTween.Sequence().AppendInterval(duration + delay).OnComplete(() => onComplete(target));
		}
	}
}
