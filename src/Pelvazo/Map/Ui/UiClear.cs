using System;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Map.Ui {
	/// <summary>
	/// Chapter-clear screen (prefab "ClearPanel"), part of the scene that shows it; its next button
	/// hands it to the caller, which loads the next chapter or shows coming soon and hides it.
	/// </summary>
	public class UiClear : MonoBehaviour {

		public Image title;

		Action<UiClear> onNext;

		public static UiClear Create()
		{
			return Instantiate( Resources.Load<UiClear>( "ClearPanel" ) );
		}

		public void Show( int chapterId, int nextChapterId, Action<UiClear> onNext )
		{
			this.onNext = onNext;
			var sprite = Resources.Load<Sprite>( "Images/Ui/chap_title_" + chapterId.ToString( "00" ) );
			if( sprite != null )
			{
				title.sprite = sprite;
				title.SetNativeSize();
			}
			gameObject.SetActive( true );
		}

		public void OnNext()
		{
			if( onNext != null ) onNext( this );
		}

		public void Hide()
		{
			Destroy( gameObject );
		}
	}

}
