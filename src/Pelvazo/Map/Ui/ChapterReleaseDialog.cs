/*
 * Lets the player release a chapter: a click sends a clear request for the chapter given to Create
 * and fires OnRelease when a result arrives.
 */
using System;
using UnityEngine;
using Pelvazo.Common.Ui;

namespace Pelvazo.Map.Ui
{
	public class ChapterReleaseDialog : UiDialog
	{
		int chapterId = 0;
		public Action OnRelease;

		public static ChapterReleaseDialog Create(int chapterId)
		{
			ChapterReleaseDialog prefab = Resources.Load<ChapterReleaseDialog>("ChapterReleaseDialog");
			ChapterReleaseDialog component = Instantiate(prefab);
			component.chapterId = chapterId;
			return component;
		}

		void Start()
		{
		}

		public void OnClick()
		{
			ClearChapterRequest action = new ClearChapterRequest(this.chapterId);
			// The result itself is not inspected, and a null OnRelease is skipped.
			action.OnResult = x =>
			{
				if (this.OnRelease != null)
				{
					this.OnRelease();
				}
			};
			action.Send();
		}
	}
}
