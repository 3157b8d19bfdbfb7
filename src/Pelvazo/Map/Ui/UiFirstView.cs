/*
 * Chapter intro panel. Show sets the chapter title sprite, activates the panel, plays its
 * animation and stores the callback. Hide deactivates the panel and then runs the callback. The
 * panel transition overrides pass false, so the panel appears and leaves without its own
 * transition animation.
 */
using System;
using Pelvazo.Common.Ui;
using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Map.Ui {
	public class UiFirstView : UiPanel {
		
		public new Animation animation;
		
		public Image title;
		
		Action callback;

		public static UiFirstView Create()
		{
			var resource = Resources.Load<UiFirstView>( "FirstViewPanel" );
			return Instantiate(resource);
		}
		
		public void Show( int chapterId, Action callback = null )
		{
			Show();

			this.SetTitle( chapterId );

			gameObject.SetActive( true );
			animation.Play();
			this.callback = callback;
		}

		public void Hide()
		{
			gameObject.SetActive( false );
			// The callback stays stored, so each later Hide calls it again.
			if(callback != null) callback();
		}
		
		private void SetTitle( int chapterId )
		{
			// Chapter 7 loads "Images/Ui/chap_title_07". If that sprite is missing, the title
			// image is hidden.
			string path = "chap_title_" + chapterId.ToString( "00" );
			var sprite = Resources.Load<Sprite>( "Images/Ui/" + path );
			if( sprite != null )
			{
				title.sprite = sprite;
				title.SetNativeSize();
			}
			else
			{
				Debug.LogError( "Images/Ui/" + path + " was not found in resource folder." );
				title.gameObject.SetActive( false );
			}
		}
		
		public override void StartFirstEnterAnimation(bool animate = true)
		{
			base.StartFirstEnterAnimation(false);
		}

		public override void StartBackEnterAnimation(bool animate = true)
		{
			base.StartBackEnterAnimation(false);
		}
		
		public override void StartLastExitAnimation(bool animate = true)
		{
			base.StartLastExitAnimation(false);
		}
	}

}
