/*
 * Base behaviour for rank-up effect parts. Start takes the required Image, hides it, then calls
 * the virtual Play at once or after delay seconds. Subclasses put their animation in Play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo
{
	namespace Map
	{
		namespace Ui
		{
			/// <summary>
			/// ランクアップのアイテムスクリプト.
			/// </summary>
			[RequireComponent(typeof(Image))]
			public class RankUpItem : MonoBehaviour
			{
				protected Image image = null;

				public float delay = 0f;

				public float duration = 0.3f;

				protected virtual void Start()
				{
					image = GetComponent<Image>();
					image.SetAlpha(0f);
					
					// A delay of 0 or less plays within Start. WaitForSeconds uses scaled time.
					if (0f < delay)
					{
						StartCoroutine(Delay(delay));
					}
					else
					{
						Play();
					}
				}

				IEnumerator Delay(float delay)
				{
					yield return new WaitForSeconds(delay);
					Play();
				}

				protected virtual void Play()
				{
				}
			}
		}
	}
}
