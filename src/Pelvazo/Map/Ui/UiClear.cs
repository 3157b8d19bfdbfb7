using System;
using Pelvazo.Common.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Map.Ui {
	/// <summary>
	/// Chapter-clear panel (prefab "ClearPanel"); its next button hands the panel to the caller, which
	/// loads the next chapter or shows coming soon and hides it.
	/// </summary>
	public class UiClear : UiPanel {

		public Image title;

		Action<UiClear> onNext;

		public static UiClear Create()
		{
			return Instantiate( Resources.Load<UiClear>( "ClearPanel" ) );
		}

		public void Show( int chapterId, int nextChapterId, Action<UiClear> onNext )
		{
			Show();
			this.onNext = onNext;
			var sprite = Resources.Load<Sprite>( "Images/Ui/chap_title_" + chapterId.ToString( "00" ) );
			if( sprite != null )
			{
				title.sprite = sprite;
				title.SetNativeSize();
			}
		}

		public void OnNext()
		{
			if( onNext != null ) onNext( this );
		}

		public void Hide()
		{
			OnBack();
		}
	}

}
