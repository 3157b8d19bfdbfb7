/*
 * One cell of the song grid: SetMusic shows the thumbnail and enables the button only for songs
 * the player has, and a click opens a SongDetailDialog for that song.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Pelvazo.Navi.Ui
{
	public class SongListItem : MonoBehaviour
	{
		public Image empty;

		public Image image;

		private Button button;

		private Music music;

		void Awake()
		{
			button = GetComponent<Button>();
			button.onClick.AddListener(OnClick);
        }
       
	    public void SetMusic(Music music)
		{
            this.music = music;
			image.enabled = music.have;

			if (music.have) 
            {
				// For songs the player lacks, the image is only disabled, so a reused cell's old
				// sprite stays hidden.
				image.sprite = SongListPanel.asset.LoadSprite (string.Format ("music_thumb_{0:D3}", music.id));	
            }

            button.interactable = music.have;            
        }

		public void OnClick()
		{
            SongDetailDialog dialog = SongDetailDialog.Create(music);
            dialog.Show();
            
		}
	}
}
