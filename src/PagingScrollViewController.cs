using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Pages side by side in the ScrollRect's content, one view wide each: a drag ends on the nearest
/// page, or on the next one the way it was flung, and OnPageChanged tells of a new page.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class PagingScrollViewController : ViewController, IBeginDragHandler, IEndDragHandler
{
	public Action<int> OnPageChanged;

	private ScrollRect cachedScrollRect;
	private int currentPage;
	private Tween tween;

	public ScrollRect CachedScrollRect
	{
		get
		{
			if (cachedScrollRect == null)
			{
				cachedScrollRect = GetComponent<ScrollRect>();
			}
			return cachedScrollRect;
		}
	}

	private float PageWidth
	{
		get { return CachedRectTransform.rect.width; }
	}

	public bool HasNext()
	{
		return currentPage < CachedScrollRect.content.childCount - 1;
	}

	/// <summary>Slides to the page (kept within the pages).</summary>
	public void SetCurrentPage(int page)
	{
		page = Mathf.Clamp(page, 0, Mathf.Max(0, CachedScrollRect.content.childCount - 1));
		RectTransform content = CachedScrollRect.content;
		tween.Kill();
		tween = DOTween.To(x => content.anchoredPosition = new Vector2(x, content.anchoredPosition.y),
			content.anchoredPosition.x, -page * PageWidth, 0.3f).SetEase(Ease.OutCubic);

		if (page != currentPage)
		{
			currentPage = page;
			if (OnPageChanged != null)
			{
				OnPageChanged(page);
			}
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		tween.Kill();
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		CachedScrollRect.velocity = Vector2.zero;
		int page = (int)Mathf.Round(-CachedScrollRect.content.anchoredPosition.x / PageWidth);
		if (page == currentPage && 4 <= Mathf.Abs(eventData.delta.x))
		{
			page -= (int)Mathf.Sign(eventData.delta.x);
		}
		SetCurrentPage(page);
	}
}
