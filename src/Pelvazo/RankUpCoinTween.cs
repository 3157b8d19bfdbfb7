/*
 * Builds the rank-up coin animation as four steps appended in order to the sequence inherited from
 * TweenerBase. The coin image fades, moves along a generated curve to the target, and then a white
 * overlay fades in and out. Each step reports OnStepStarted when it begins and OnStepUpdated once
 * halfway through. Only the last step reports OnStepCompleted. The nested info classes carry the
 * alpha, durations, destination and turn direction that RankUpCoin supplies.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Pelvazo.Game.Ui.TweenerUi;
using System.Collections.Generic;

namespace Pelvazo
{
	namespace Map
	{
		namespace Ui
		{
			/// <summary>
			/// ランクアップのコインTween.
			/// </summary>
			public class RankUpCoinTween : TweenerBase
			{
				/// <summary>
				/// コインの動きの最大要素数.
				/// </summary>
				private const int PATH_MAX = 100;

				Image image;

				Image imageWhite;

				CoinAlphaInfo alphaInfo;

				CoinMoveInfo moveInfo;

				CoinFlashInfo flashInfo;

				public RankUpCoinTween(Image image, Image imageWhite, CoinAlphaInfo alphaInfo, CoinMoveInfo moveInfo, CoinFlashInfo flashInfo)
				{
					this.image = image;
					this.imageWhite = imageWhite;
					this.alphaInfo = alphaInfo;
					this.moveInfo = moveInfo;
					this.flashInfo = flashInfo;
				}

				public override void Start()
				{
					// Append queues each step after the previous one, so the four steps play back
					// to back in this order.
					currentSequence.Append(CreateAlpha());
					currentSequence.Append(CreateMove());
					currentSequence.Append(CreateFlashIn());
					currentSequence.Append(CreateFlashOut());
				}

				Tween CreateAlpha()
				{
					bool alreadyTriggered = false;
					var dT = 0f;
					var toAlpha = alphaInfo.toAlpha;
					var duration = alphaInfo.duration;
					// Fades from the image's current alpha, which is 0 right after
					// RankUpItem.Start hides it, to alphaInfo.toAlpha.
					return image.DOAlpha(image.GetAlpha(), toAlpha, duration).SetEase(Ease.OutCubic)
						.OnStart(() =>
						{
							OnStepStarted();
						})
						.OnUpdate(() =>
						{
							// Halfway is found by summing Time.deltaTime, not from the tween's
							// position. OnStepUpdated fires on the first frame whose sum reaches
							// duration / 2, and at most once.
							dT += Time.deltaTime;
							if (!alreadyTriggered && dT >= duration / 2f)
							{
								OnStepUpdated();
								alreadyTriggered = true;
							}
						});
				}

				Tweener CreateMove()
				{
					bool alreadyTriggered = false;
					var dT = 0f;
					var duration = moveInfo.duration;
					var isClockwise = moveInfo.isClockwise;
					var toPos = moveInfo.toPos;
					// The start point is the image position when CreateMove runs, that is when
					// Start builds the sequence, not when the move step begins.
					var fromPos = image.transform.position;
					// Each coin gets a random turn rate between 0.12 and 0.19 and a step length of
					// 5 to 8 units, since the integer Range excludes 9.
					var angleVelocity = UnityEngine.Random.Range(0.12f, 0.19f);
					var space = UnityEngine.Random.Range(5, 9);
					return image.transform.DOPath(CreatePaths(fromPos, toPos, angleVelocity, space, isClockwise), duration).SetEase(Ease.InCubic)
						.OnStart(() =>
						{
							OnStepStarted();
						})
						.OnUpdate(() =>
						{
							dT += Time.deltaTime;
							if (!alreadyTriggered && dT >= duration / 2f)
							{
								OnStepUpdated();
								alreadyTriggered = true;
							}
						});
				}

				/// <summary>
				/// Generates waypoints by stepping space units from a first heading of 225°
				/// (down-left, clockwise) or 315° (down-right), then turning toward the target
				/// after each step.
				/// </summary>
				static Vector3[] CreatePaths(Vector3 from, Vector3 to, float angleVelocity, float space, bool isClockwise = true)
				{
					//始点と終点、初期角度から計算
					var angle = (isClockwise ? 225f : 315f) * Mathf.Deg2Rad;
					var paths = new List<Vector3>();
					while (true)
					{
						var next = from;
						next.x += Mathf.Cos(angle) * space;
						next.y += Mathf.Sin(angle) * space;
						from = next;
						// Stepping stops once a point reaches to.y or PATH_MAX points exist, so
						// the loop always ends. If the first step already reaches to.y, the path
						// holds only the target.
						if (paths.Count < PATH_MAX && next.y < to.y)
						{
							paths.Add(next);
							var goal = Mathf.Atan2(to.y - from.y, to.x - from.x);
							// LerpAngle turns by angleVelocity of the shorter arc. For example,
							// heading 225° toward a goal of 88° at rate 0.15 becomes 225 − 137 ×
							// 0.15 ≈ 204.5°.
							angle = Mathf.LerpAngle(angle * Mathf.Rad2Deg, goal * Mathf.Rad2Deg, angleVelocity) * Mathf.Deg2Rad;
							continue;
						}
						break;
					}
					// The target is appended last so DOPath ends exactly on it.
					paths.Add(to);
					return paths.ToArray();
				}

				Tween CreateFlashIn()
				{
					bool alreadyTriggered = false;
					var dT = 0f;
					var duration = flashInfo.duration;
					// The overlay fades fully in, and CreateFlashOut fades it back out over the
					// same duration.
					return imageWhite.DOAlpha(0f, 1f, duration).SetEase(Ease.OutCubic)
						.OnStart(() =>
						{
							OnStepStarted();
						})
						.OnUpdate(() =>
						{
							dT += Time.deltaTime;
							if (!alreadyTriggered && dT >= duration / 2f)
							{
								OnStepUpdated();
								alreadyTriggered = true;
							}
						});
				}

				Tween CreateFlashOut()
				{
					bool alreadyTriggered = false;
					var dT = 0f;
					var duration = flashInfo.duration;
					return imageWhite.DOAlpha(1f, 0f, duration).SetEase(Ease.OutCubic)
						.OnStart(() =>
						{
							OnStepStarted();
						})
						.OnUpdate(() =>
						{
							dT += Time.deltaTime;
							if (!alreadyTriggered && dT >= duration / 2f)
							{
								OnStepUpdated();
								alreadyTriggered = true;
							}
						})
						.OnComplete(() =>
						{
							// Only this final step reports completion; the earlier steps report
							// only their start and halfway point.
							OnStepCompleted();
						});
				}

				/// <summary>
				/// コインのアルファの情報.
				/// </summary>
				public class CoinAlphaInfo
				{
					public float toAlpha = 0;

					public float duration = 0;

					public CoinAlphaInfo(float toAlpha, float duration)
					{
						this.toAlpha = toAlpha;
						this.duration = duration;
					}
				}

				/// <summary>
				/// コインの動きの情報.
				/// </summary>
				public class CoinMoveInfo
				{
					public Vector3 toPos;

					public bool isClockwise = true;

					public float duration = 0;

					public CoinMoveInfo(Vector3 toPos, bool isClockwise, float duration)
					{
						this.toPos = toPos;
						this.isClockwise = isClockwise;
						this.duration = duration;
					}
				}

				/// <summary>
				/// コインの点滅の情報.
				/// </summary>
				public class CoinFlashInfo
				{
					public float duration = 0f;

					public CoinFlashInfo(float duration)
					{
						this.duration = duration;
					}
				}
			}
		}
	}
}
