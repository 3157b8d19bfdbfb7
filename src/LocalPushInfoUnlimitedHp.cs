/*
 * Bases the push on the unlimitedHp Unix timestamp when it is positive, and on the Unix epoch
 * otherwise.
 */
using System;
using UnityEngine;

public class LocalPushInfoUnlimitedHp : LocalPushInfo {

	public override DateTime BaseTime() {
		UserInfo info = AppManager.Instance.GetUserInfo();

		if (0 < info.unlimitedHp)
		{
			// MEMO: ローカル通知さえうまく通って欲しいので、AddSecondsせずtimestamp以下の時刻でプッシュで送る
			return DateTimeUtils.FromUnixTime (info.unlimitedHp);
		}
		return new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	}	
}
