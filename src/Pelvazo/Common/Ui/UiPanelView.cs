/*
 * Keeps one current UI panel under panelParent and a stack of the panels it covered. Adding a
 * panel pushes the old one, and going back pops it and restores it. Each panel's onBack event is
 * wired to OnBack only while that panel is current. Sizes come from the CanvasScaler found in a
 * parent, and touch blocking is passed on to the UiRootView.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// UiPanelView （作成中）
	/// </summary>
	[RequireComponent(typeof(UiRootView))]
	public class UiPanelView : SingletonMonoBehaviour<UiPanelView>
	{
		[SerializeField]
		public Transform panelParent;

		[SerializeField]
		public Transform dialogParent;

		[SerializeField]
		public UiRootView root;

		private UiPanel current;
		private Stack<UiPanel> subPanels;
		private CanvasScaler scaler;

		static UiPanelView ()
		{
			SetSingletonAutoCreate("UiPanelView");
		}

		void AwakeSingleton ()
		{
			Debug.logger.Log("AwakeSingleton " + panelParent);
			scaler = GetComponentInParent<CanvasScaler>();
			// Back, AddPanel and GoTop all use the stack created here.
			subPanels = new Stack<UiPanel>();
		}

		public void Back(bool inAnimate=true, bool outAnimate=true)
		{
			if(current != null)
			{
				current.StartLastExitAnimation(outAnimate);
				current = null;
			}
			// The popped entry is null when a panel was added with no current one, and the check
			// below skips it.
			UiPanel subPanel = subPanels.Pop();
			if(subPanel != null)
			{
				subPanel.StartBackEnterAnimation(inAnimate);
				SetCurrentPanel(subPanel);
			}
		}

		public UiPanel AddPanel (UiPanel panel)
		{
			if(current != null)
			{
				current.StartBackExitAnimation(false);
				// onBack is detached while the panel is covered; SetCurrentPanel attaches it again
				// when Back restores the panel.
				current.onBack -= OnBack;
				subPanels.Push(current);
				SetCurrentPanel(panel);
				panel.StartFirstEnterAnimation(true);
			}
			else
			{
				subPanels.Push(current);
				SetCurrentPanel(panel);
				panel.StartFirstEnterAnimation(true);
			}
			return panel;
		}

		private void SetCurrentPanel(UiPanel panel)
		{
			current = panel;
			current.transform.SetParent(panelParent, false);
			current.gameObject.SetActive(true);
			current.onBack += OnBack;
		}

		public void GoTop ()
		{
			bool animate = true;
			while(subPanels.Count > 0)
			{
				// Only the last step animates the entering panel, and only the first animates the
				// exit. With three stacked entries, the calls are (false,true), then
				// (false,false), then (true,false).
				Back(subPanels.Count==1, animate);
				animate = false;
			}
		}

		public void OnBack()
		{
			Back();
		}
		

		public CanvasScaler GetCanvasScaler()
		{
			return scaler;
		}

		public float GetWidth()
		{
			return scaler.referenceResolution.x;
		}

		public float GetHeight()
		{
			return scaler.referenceResolution.y;
		}

		public void SetTouchBlock(bool block)
		{
			root.SetTouchBlock(block);
		}
	}
}
