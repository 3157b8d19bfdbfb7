/*
 * One tutorial page: a thumbnail taken from the dialog's static tutorial asset, and a text with
 * "@n" turned into line breaks. A missing name or sprite hides both the frame and the thumbnail.
 * SetTouchEnable toggles raycasts on all three graphics.
 */
namespace Pelvazo.Tutorial.Ui {

using UnityEngine;
using UnityEngine.UI;

public class TutorialPage : MonoBehaviour {
	public Image frame;
	public Image thumbnail;
	public Text text;

	public void Init (string thumbnail, string text)
	{
		Sprite thumbnailSprite = null;
		if (!string.IsNullOrEmpty(thumbnail))
		{
			thumbnailSprite = TutorialDialog.TutorialAsset.GetLocalSprite(thumbnail);
		}

		if (thumbnailSprite != null)
		{
			this.thumbnail.sprite = thumbnailSprite;
		}
		else
		{
			this.frame.gameObject.SetActive(false);
			this.thumbnail.gameObject.SetActive(false);
		}

		if (!string.IsNullOrEmpty(text))
		{
			this.text.text = text.Replace("@n","\n");
		} 
		else 
		{
			this.text.text = string.Empty;
		}
	}

	public void SetTouchEnable (bool enable)
	{
		this.frame.raycastTarget = enable;
		this.thumbnail.raycastTarget = enable;
		this.text.raycastTarget = enable;
	}

}

}
