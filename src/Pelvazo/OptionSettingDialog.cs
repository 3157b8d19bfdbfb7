/*
 * Settings dialog for sound and push notifications. Awake seeds the push switch default from the
 * push token when no choice is saved, and the two handlers toggle a switch and set the matching
 * AudioManager user volume to full or off.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI.Extensions;

using Pelvazo.Common.Audio;
using Pelvazo.Common.Ui;
using Pelvazo.Data;

namespace Pelvazo
{
	namespace Map
	{
		namespace Ui
		{
			/// <summary>
			/// ゲーム内設定ダイアログ(オプション).
			/// </summary>
			public class OptionSettingDialog : UiDialog
			{
				/// <summary>
				/// プッシュ通知用.
				/// </summary>
				[SerializeField]
				UiStatusSwitch push = null;

				/// <summary>
				/// Create this instance.
				/// </summary>
				/// <returns>The create.</returns>
				public static UiDialog Create()
				{
					OptionSettingDialog prefab = Resources.Load<OptionSettingDialog>("OptionSettingDialog");
					return Instantiate(prefab);
				}

				protected override void Awake()
				{
					base.Awake();
					// push must be assigned in the inspector, or reading saveKey throws. A saved
					// user choice is never overridden.
					if (!PlayerPrefs.HasKey(push.saveKey))
					{
						// With nothing saved, the switch defaults to on (1) if a push token has
						// been received and off (0) otherwise.
						push.defaultValue = string.IsNullOrEmpty(PushNotification.ReceiveToken) ? 0 : 1;
					}
				}

				/// <summary>
				/// BGM変更.
				/// </summary>
				/// <param name="sw">設定ボタンオブジェクト</param>
				public void OnSwitchBGM(UiStatusSwitch sw)
				{
					sw.OnSwitch(true);
					// The toggle runs before sw.on is read, so the volume follows the new state: 1
					// when on, 0 when off.
					AudioManager.Instance.SetUserVolumeBGM((sw.on) ? 1f : 0f);
				}

				/// <summary>
				/// SE変更.
				/// </summary>
				/// <param name="sw">設定ボタンオブジェクト</param>
				public void OnSwitchSE(UiStatusSwitch sw)
				{
					sw.OnSwitch(true);
					AudioManager.Instance.SetUserVolumeSE((sw.on) ? 1f : 0f);
				}
			}
		}
	}
}
