/*
 * A toggle button that shows its state with two fill images and an icon. The icon slides to
 * +distance when on and -distance when off, and an extra off icon appears only in the off state.
 * Every state change goes through OnON or OnOFF, which kill any running tween and then either
 * tween over 0.25 s or jump straight to the end. Start finds the child images by name and applies
 * the current state without animation.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// Ui switch.
	/// </summary>
	public class UiSwitch : UiButton {
		/// <summary>
		/// Anchored x of the icon: +51 when on and -51 when off by default.
		/// </summary>
		public int distance = 51;

		protected bool _isAnimating = false;

		protected Image imageOff;
		protected Image imageOn;
		protected Image imageIcon;
		protected Image imageIconOff;
		protected bool isOn = false;

		private Tween tweener;

		/// <summary>
		/// Gets a value indicating whether this <see cref="Pelvazo.Common.Ui.UiSwitch"/> is animating.
		/// </summary>
		public bool isAnimating {
			get{ return _isAnimating; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Pelvazo.Common.Ui.UiSwitch"/> is on
		/// </summary>
		/// <value><c>true</c> if on; otherwise, <c>false</c>.</value>
		public bool on {
			get {
				return isOn;
			}
			// Setting this always animates; OnON(false) or OnOFF(false) change the state
			// instantly.
			set {
				isOn = value;
				
				if(isOn)
				{
					OnON();
				}
				else
				{
					OnOFF();
				}
			}
		}
		
		/// <summary>
		/// Start this instance.
		/// </summary>
		override protected void Start() {
			// Children named ImageOFF, ImageON and ImageIcon, with ImageIconOff under the icon,
			// must exist, because the Find results are used without a check.
			imageOff = transform.Find("ImageOFF").GetComponent<Image>();
			imageOn = transform.Find("ImageON").GetComponent<Image>();
			imageIcon = transform.Find("ImageIcon").GetComponent<Image>();
			imageIconOff = imageIcon.transform.Find("ImageIconOff").GetComponent<Image>();

			if(isOn)
			{
				OnON(false);
			}
			else
			{
				OnOFF(false);
			}
			base.Start ();
		}
		
		/// <summary>
		/// Raises the switch event.
		/// </summary>
		public virtual void OnSwitch(bool animate=true) {
			isOn = !isOn;

			if(isOn)
			{
				OnON(animate);
			}
			else
			{
				OnOFF(animate);
			}
		}

		public void OnON(bool animate=true)
		{
			RectTransform rectTransform = imageIcon.GetComponent<RectTransform>();
			// The tween starts from the icon's current position, so a switch flipped mid-animation
			// continues from where it stopped.
			Vector3 fromPosition = rectTransform.anchoredPosition;
			Vector3 toPosition = new Vector3(distance, 0, 0);
			imageIconOff.gameObject.SetActive(false);

			if(tweener != null)
			{
				// Kill does not complete the old tween, so its OnFinished is skipped and
				// _isAnimating stays true until the new tween ends.
				tweener.Kill();
				tweener = null;
			}
			
			if(animate)
			{
				_isAnimating = true;
				tweener = DOTween.To((value)=>{
					// value runs from 0 to 1; at 0.5, both fills are at half and the icon is
					// halfway to +distance.
					imageOff.fillAmount = 1 - value;
					imageOn.fillAmount = value;
					rectTransform.anchoredPosition = Vector3.Lerp(fromPosition, toPosition, value);
				}, 
				                     0, 1f, 0.25f).OnComplete(OnFinished);
			}
			else
			{
				imageOff.fillAmount = 0;
				imageOn.fillAmount = 1;
				rectTransform.anchoredPosition = toPosition;
				OnFinished();
			}
		}

		public void OnOFF(bool animate=true)
		{
			RectTransform rectTransform = imageIcon.GetComponent<RectTransform>();
			Vector3 fromPosition = rectTransform.anchoredPosition;
			Vector3 toPosition = new Vector3(-distance, 0, 0);
			imageIconOff.gameObject.SetActive(true);

			if(tweener != null)
			{
				tweener.Kill();
				tweener = null;
			}

			if(animate)
			{
				_isAnimating = true;
				tweener = DOTween.To((value)=>{
					// This mirrors OnON: the off fill grows and the on fill shrinks as the icon
					// moves to -distance.
					imageOff.fillAmount = value;
					imageOn.fillAmount = 1 - value;
					rectTransform.anchoredPosition = Vector3.Lerp(fromPosition, toPosition, value);
				}, 
				                     0, 1f, 0.25f).OnComplete(OnFinished);
			}
			else
			{
				imageOff.fillAmount = 1;
				imageOn.fillAmount = 0;
				rectTransform.anchoredPosition = toPosition;
				OnFinished();
			}
		}
		
		private void OnFinished()
		{
			// Clearing tweener leaves nothing for the next OnON or OnOFF to kill.
			_isAnimating = false;
			tweener = null;
		}
	}
}
