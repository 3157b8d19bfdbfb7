using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Local pushes on pause/resume (AppManager → AlertManager, src/Resources/local_push.json) and the
/// cheat key sequences, as the player sends them.
/// </summary>
public class PushAndCheatTests : GameWorld
{
	public PushAndCheatTests() : base(false) { }

	[Fact]
	public void PauseSchedulesTheHpPushAtFullRecoveryAndResumeClearsIt()
	{
		UserInfo user = AppManager.Instance.GetUserInfo();
		user.hp = 3;
		user.maxHp = 5;
		user.recoverySpan = 300;
		user.currentDatetime = DateTime.Now.AddSeconds(-10);

		EngineLoop.SendToAll("OnApplicationPause", true);

		// 2 hearts missing at 300 s each: full 600 s after currentDatetime.
		var hp = csLocalPushManager.Scheduled.Single(p => p.id == 1);
		DateTime fire = DateTime.ParseExact(hp.fireTime, Six.csTimeChecker.FORMAT, CultureInfo.InvariantCulture);
		Assert.InRange((fire - user.currentDatetime.AddSeconds(600)).TotalSeconds, -1, 1);
		// No unlimited hp: its push (id 2) lies in the past and is left out; lastplay (id 3) is set.
		Assert.Equal("1:3", PlayerPrefs.GetString("SET_PUSHES"));

		EngineLoop.SendToAll("OnApplicationPause", false);
		Assert.Empty(csLocalPushManager.Scheduled);
		Assert.False(PlayerPrefs.HasKey("SET_PUSHES"));
	}

	[Fact]
	public void TypingMutekiTurnsInvincibleOn()
	{
		CheatManager cheat = CheatManager.Instance;
		foreach (char c in "MUTEKI")
		{
			var key = (KeyCode)Enum.Parse(typeof(KeyCode), c.ToString());
			Input.SetKey(key, true); EngineLoop.RunFrame();
			Input.SetKey(key, false); EngineLoop.RunFrame();
		}
		Assert.True(cheat.IsMuteki);
		Assert.False(cheat.IsHitomasu);
	}
}
