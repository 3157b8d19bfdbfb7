/*
 * Holds the touch-blocking RectTransform and shows or hides it on request.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// 画面ルート
	/// </summary>
	public class UiRootView : MonoBehaviour
	{
		[SerializeField]
		RectTransform touchBlock;


		/// <summary>
		/// タッチブロックの表示設定
		/// </summary>
		public void SetTouchBlock(bool block)
		{
			// As the last sibling it is drawn above the other children, so it is the one that
			// catches input.
			touchBlock.SetAsLastSibling();
			touchBlock.gameObject.SetActive(block);
		}
	}
}
