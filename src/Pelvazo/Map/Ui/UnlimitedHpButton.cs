/*
 * Shows the state of a three-hour unlimited-HP timer. SetStanby resets it to an idle, clickable
 * look, and SetLeft shows the remaining time as text and as a dial hand with the button disabled;
 * both rely on Start having cached the Button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Map.Ui
{
	public class UnlimitedHpButton : MonoBehaviour
	{
		private const int TotalSeconds = 3 * 3600;

		#region 外部参照
		[SerializeField] GameObject secondHand;
		[SerializeField] GameObject obj01;
		[SerializeField] GameObject obj02;
		[SerializeField] Text textTime;
		#endregion
		Button button;

		void Start()
		{
			button = GetComponent<Button>();
		}

		public void SetStanby()
		{
			obj01.gameObject.SetActive(true);  
			obj02.gameObject.SetActive (false);
			button.interactable = true;
			this.secondHand.transform.SetLocalRotationZ (0);
			
		}
		
		public long SetLeft(long unlimitedSeconds)
		{
			// TotalSeconds is 10800, so 5400 s left gives rate 0.5, a 180° hand and "1:30:00".
			// Each part is clamped at 0, so -30 s shows "0:00:00" and returns 0.
			float rate = (float)unlimitedSeconds / TotalSeconds;
			long hour = (long)Mathf.Clamp((float)(unlimitedSeconds / 60 / 60), 0, int.MaxValue);
			long minute = (long)Mathf.Clamp((float)((unlimitedSeconds / 60) % 60), 0, int.MaxValue);
			long second = (long)Mathf.Clamp((float)(unlimitedSeconds % 60), 0, int.MaxValue);
			string time = hour + ":" + minute.ToString("00") + ":" + second.ToString("00");
			obj01.gameObject.SetActive(false);  
			obj02.gameObject.SetActive (true);
			textTime.text = time;
			button.interactable = false;
			this.secondHand.transform.localEulerAngles = new Vector3(0, 0, 360 * rate);

			return second + minute * 60 + hour * 60 * 60;
		}
	}
}
