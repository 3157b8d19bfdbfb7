/*
 * Shows a coin count that runs from prevCoin to afterCoin as amount, set from outside, goes from 0
 * to 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo
{
	namespace Map
	{
		namespace Ui
		{
			/// <summary>
			/// コイン数のパラパラ.
			/// </summary>
			public class RankUpCoinText : MonoBehaviour
			{
				Text text = null;

				public int prevCoin = 0;

				public int afterCoin = 0;

				public float amount = 0;

				private float last = 0;

				// Use this for initialization
				void Start()
				{
					// The Text is fetched on the same object before the first UpdateText, which
					// needs it.
					text = GetComponent<Text>();
					UpdateText();
				}
				
				// Update is called once per frame
				void Update()
				{
					if (last != amount)
					{
						UpdateText();
					}
				}

				private void UpdateText()
				{
					// Mathf.Lerp clamps amount to 0..1 and the cast drops the fraction. For
					// example, 100 to 200 at amount 0.333 gives 133.3, shown as 133.
					text.text = ((int)Mathf.Lerp(prevCoin, afterCoin, amount)).ToString();
				}
			}
		}
	}
}
