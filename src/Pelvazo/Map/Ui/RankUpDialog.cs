/*
 * A rank-up popup, built from the "RankUpDialog" resource with the RankUpInfo it shows. Start
 * fills the old and new rank labels, puts the coins awarded into the message, and gives both coin
 * counters a start value before the award and an end value of the current total, with amount reset
 * to 0. OnRankUpSE pauses the music for the sound effect, and OnFinishAnimation closes the dialog.
 */
using System;
using Pelvazo.Common.Audio;
using Pelvazo.Common.Ui;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

namespace Pelvazo.Map.Ui
{
	public class RankUpDialog : UiDialog
	{
		[SerializeField] AudioClip audioClip;
		[SerializeField] Text next;
		[SerializeField] Text prev;
		[SerializeField] Text message;
		[SerializeField] RankUpCoinText coinDummy;
		[SerializeField] RankUpCoinText coinText;

		RankUpInfo rankUpInfo;

		public static RankUpDialog Create( RankUpInfo rankUpInfo )
		{
			var resourceObj = Resources.Load<RankUpDialog>( "RankUpDialog" );
			var obj = Instantiate( resourceObj );
			obj.rankUpInfo = rankUpInfo;
			return obj;
		}

		void Start()
		{
			var next = rankUpInfo.degree;
			var prev = rankUpInfo.prevDegree;

			var currentCoins = AppManager.Instance.GetUserInfo().totalCoins;
			// The award shown is capped at the coins held, and the start value never drops below
			// zero. With an incentive of 100, holding 250 gives 100 and a start of 150; holding 60
			// gives 60 and a start of 0.
			var coinValue = Mathf.Min( rankUpInfo.incentiveCoin, currentCoins );
			var prevCoinValue = Mathf.Max( 0, currentCoins - coinValue );

			this.next.text = next;
			this.prev.text = prev;
			// The message text is used as its own format template, and {0} becomes the award.
			message.text = string.Format( message.text, coinValue );

			coinDummy.prevCoin = coinText.prevCoin = prevCoinValue;
			coinDummy.afterCoin = coinText.afterCoin = AppManager.Instance.GetUserInfo().totalCoins;
			coinDummy.amount = coinText.amount = 0f;
		}

		/// <summary>
		/// The argument is ignored, so the dialog always appears without the show animation.
		/// </summary>
		public override void StartVisivleAnimation( bool animate = true )
		{
			animate = false;
			base.StartVisivleAnimation( animate );
		}

		public void OnFinishAnimation()
		{
			Dismiss();
		}
		
		public void OnRankUpSE()
		{
			// BGMを止めて音が終わったらBGMを流し直す
			AudioManager.StopBGM();
			SingletonMonoBehaviour<AudioManager>.Instance.PlaySE( audioClip );
			Observable.Timer(TimeSpan.FromMilliseconds(3500)).Subscribe(_ =>
			{
				// BGMを再生
				SingletonMonoBehaviour<AudioManager>.Instance.PlayBGM();
			});
		}
	}
}
