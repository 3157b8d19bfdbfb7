/*
 * Sparkle that, once played, pulses its alpha between 0 and 1 and its scale toward toScale, back
 * and forth.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Pelvazo
{
	namespace Map
	{
		namespace Ui
		{
			/// <summary>
			/// ランクアップのキラきら.
			/// </summary>
			public class RankUpKira : RankUpItem
			{
				public float toScale = 1.1f;

				protected override void Play()
				{
					// Yoyo loops with an int.MaxValue count keep both tweens running for the
					// effect's life. The shared duration keeps the fade and the scale in step.
					image.DOAlpha(0f, 1f, duration).SetLoops(int.MaxValue, LoopType.Yoyo);
					image.transform.DOScale(toScale, duration).SetLoops(int.MaxValue, LoopType.Yoyo);
				}
			}
		}
	}
}
