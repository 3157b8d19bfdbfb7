/*
 * Extends the switch so that its state is read from and written to PlayerPrefs under saveKey. The
 * value is stored as an int or a float, 1 or 0, depending on statusSaveType. Start loads the
 * stored state before the base Start applies it without animation. OnSwitch, PlayAuto and StopAuto
 * write the new state back.
 */
using UnityEngine;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// Ui switch.
	/// </summary>
	public class UiStatusSwitch : UiSwitch {

		public enum StatusSaveTypes
		{
			Int,
			Float
		}

		public float defaultValue;
		
		public StatusSaveTypes statusSaveType;

		public string saveKey = string.Empty;

		public void Init(string saveKey, StatusSaveTypes statusSaveType)
		{
			// Set these before Start runs, because Start reads them.
			this.saveKey = saveKey;
			this.statusSaveType = statusSaveType;
		}
		
		/// <summary>
		/// Start this instance.
		/// </summary>
		protected override void Start() {

			if(statusSaveType == StatusSaveTypes.Int)
			{
				// Only a stored value of exactly 1 counts as on. defaultValue is cast to int here,
				// so a default of 0.9 reads as off.
				isOn = PlayerPrefs.GetInt(saveKey, (int)defaultValue) == 1;
			}
			else if(statusSaveType == StatusSaveTypes.Float)
			{
				isOn = PlayerPrefs.GetFloat(saveKey, defaultValue) == 1;
			}
			base.Start ();
		}

		/// <summary>
		/// Raises the switch event.
		/// </summary>
		public new virtual void OnSwitch(bool animate=true) {
			// Declared with new, so this runs only through a UiStatusSwitch reference; a call
			// through a UiSwitch reference runs the base toggle without saving.
			base.OnSwitch (animate);

			if(statusSaveType == StatusSaveTypes.Int)
			{
				PlayerPrefs.SetInt(saveKey, isOn ? 1 : 0);
			}
			else if(statusSaveType == StatusSaveTypes.Float)
			{
				PlayerPrefs.SetFloat(saveKey, isOn ? 1 : 0);
			}
		}

		public void PlayAuto (bool animate = true)
		{
			if(statusSaveType == StatusSaveTypes.Int)
			{
				PlayerPrefs.SetInt(saveKey, 1);
			}
			else if(statusSaveType == StatusSaveTypes.Float)
			{
				PlayerPrefs.SetFloat(saveKey, 1);
			}
			// Unlike OnSwitch, this sets the on state directly instead of toggling.
			isOn = true;
			OnON (animate);
		}

		public void StopAuto (bool animate = true)
		{
			if(statusSaveType == StatusSaveTypes.Int)
			{
				PlayerPrefs.SetInt(saveKey, 0);
			}
			else if(statusSaveType == StatusSaveTypes.Float)
			{
				PlayerPrefs.SetFloat(saveKey, 0);
			}
			isOn = false;
			OnOFF (animate);
		}
	}
}
