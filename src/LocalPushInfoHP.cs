/*
 * Bases the push on when HP should refill to max, or on the Unix epoch if HP is already full or no
 * time has passed.
 */
using System;
using UnityEngine;

public class LocalPushInfoHP : LocalPushInfo {

	public override DateTime BaseTime() {
		UserInfo info = AppManager.Instance.GetUserInfo();
		
		DateTime current = info.currentDatetime;
		TimeSpan diff = DateTime.Now - current;				
		if (0 < diff.Ticks)
		{
			// Example: span 300, hp 6 of 10 and 600 s elapsed give hp 8, so the base is 600 s from
			// now.
			int recoverHp = (int)(diff.TotalSeconds / info.recoverySpan);
			int hp = Mathf.Clamp(info.hp + Mathf.Max(recoverHp, 0), 0, info.maxHp);

			DateTime next = current.AddSeconds(info.recoverySpan * (info.maxHp - info.hp));			
			diff = next - DateTime.Now;
			if (hp < info.maxHp) {
				return DateTime.Now.AddSeconds(Mathf.Abs((float)diff.TotalSeconds));
			}
		}
		return new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	}	
}
