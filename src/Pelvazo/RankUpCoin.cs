/*
 * Flying coin for the rank-up effect. After RankUpItem's delay, Play builds a RankUpCoinTween that
 * fades the coin in, moves it to target along a curve and flashes a white overlay. When that
 * sequence finishes, Kill hides the coin and raises Played.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo
{
	namespace Map
	{
		namespace Ui
		{
			/// <summary>
			/// ランクアップのコイン(飛ばされるやつ).
			/// </summary>
			public class RankUpCoin : RankUpItem
			{
				public Image imageWhite;

				public Transform target;

				RankUpCoinTween coinTween = null;

				protected override void Start()
				{
					// The overlay is hidden before base.Start, because base.Start calls Play at
					// once when delay is 0.
					imageWhite.SetAlpha(0f);
					base.Start();
				}

				public Vector3 from { get; set; }

				public Vector3 to { get; set; }

				protected override void Play()
				{
					// The destination is read from target at play time, not at Start, so a target
					// moved during the delay is still reached.
					to = target.position;
					image.transform.localScale = Vector3.one;
					transform.SetLocalRotationZ(0f);

					// Any running tween is killed first, so only one sequence drives the image.
					if (coinTween != null)
					{
						coinTween.Kill(false);
						coinTween = null;
					}

					var alpha = new RankUpCoinTween.CoinAlphaInfo(1.2f, 0.1f);
					// Random.Range(0, 2) on ints returns 0 or 1, so either curve direction is
					// equally likely. Timings are 0.1 s fade, 0.7 s move and 0.2 s per flash half,
					// 1.2 s in all.
					var move = new RankUpCoinTween.CoinMoveInfo(to, (UnityEngine.Random.Range(0, 2)) % 2 == 0, 0.7f);
					var flash = new RankUpCoinTween.CoinFlashInfo(0.2f);
					coinTween = new RankUpCoinTween(image, imageWhite, alpha, move, flash);
					coinTween.SequenceStarted += PlayAnimationStarted;
					coinTween.SequenceFinished += PlayAnimationFinished;
					coinTween.Start();
				}

				protected void PlayAnimationStarted(object sender, EventArgs e)
				{
				}

				protected void PlayAnimationFinished(object sender, EventArgs e)
				{
					Kill();
				}

				#region 再生終了イベント

				/// <summary>
				/// 再生終了イベント.
				/// </summary>
				public event EventHandler Played;
				#endregion

				/// <summary>
				/// Kill runs when the sequence finishes and can also be called early. Listeners on
				/// Played are notified after the object is deactivated.
				/// </summary>
				public void Kill(bool complete = false)
				{
					StopTween(complete);
					gameObject.SetActive(false);
					if (Played != null)
					{
						Played(this , EventArgs.Empty);
					}
				}

				public void StopTween(bool complete = false)
				{
					if (coinTween != null)
					{
						coinTween.Kill(complete);
						coinTween = null;
					}
				}
			}
		}
	}
}
