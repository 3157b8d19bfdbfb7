/*
 * Panel that reads the current user info once, on Start, and writes the paid, free and total coin
 * counts into its three text fields; it does not refresh afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelvazo.Common.Ui;

namespace Pelvazo.Map.Ui
{
	public class CoinPanel : UiPanel
	{
		[SerializeField] Text pay = null;
		[SerializeField] Text free = null;
		[SerializeField] Text total = null;

		public static UiPanel Create()
		{
			CoinPanel prefab = Resources.Load<CoinPanel>("CoinPanel");
			return Instantiate(prefab);
		}

		protected override void Start()
		{
			UserInfo userInfo = SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo();
			this.pay.text = userInfo.payCoins + "枚";
			this.free.text = "（うち、ごほうびチャリン" + userInfo.freeCoins + "枚)";
			this.total.text = userInfo.totalCoins + string.Empty;
		}
	}
}
