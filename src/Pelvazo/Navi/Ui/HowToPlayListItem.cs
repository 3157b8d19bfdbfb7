using UnityEngine;
using UnityEngine.UI;

namespace Pelvazo.Navi.Ui {
	/*
		HowToPlayListItem.
	*/
	public class HowToPlayListItem : MonoBehaviour {

		public GameObject newImage;

		public Text title;

		/// <summary>
		/// Holds a tutorial key in the category panel and a category name in the top how-to-play
		/// panel.
		/// </summary>
		public string key;

		/*
			Initialize.
		*/
		public void Init(string key, string title, bool isNew) {
			// Key.
			this.key = key;
			// Set title.
			this.title.text = title;
			// Set new image.
			this.newImage.SetActive(isNew);
		}

		/*
			Set new image.
		*/
		public void SetNew(bool isNew) {
			// Set new image.
			this.newImage.SetActive(isNew);
		}
	}
}
