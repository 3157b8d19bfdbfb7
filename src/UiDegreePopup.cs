/*
 * Shows the player's star count and the stars still needed for the next rank. Show fades the popup
 * in; Hide fades it out and then deactivates it.
 */
using Pelvazo.Common.Ui;
using DG.Tweening;
using UnityEngine;

public class UiDegreePopup : MonoBehaviour {

	public CanvasGroup canvasGroup;
	public UnityEngine.UI.Text text;

	Tween showTween;
	Tween hideTween;

	public void Show()
	{
		canvasGroup.alpha = 0f;
		StopTween();

		gameObject.SetActive( true );

		UserInfo user = AppManager.Instance.GetUserInfo();
		text.text = string.Format( "星の数：{0}コ\n次のランクまで\nあと{1}コ", user.stars, user.requireStars );

		showTween = canvasGroup.DOAlpha( 0f, 1f, 0.25f );
	}

	public void Hide()
	{
		StopTween();

		hideTween = canvasGroup.DOAlpha( 1f, 0f, 0.25f ).OnComplete( () =>
		{
			gameObject.SetActive( false );
		} );
	}

	/// <summary>
	/// Killing both tweens stops a pending hide from deactivating a popup that was just shown
	/// again.
	/// </summary>
	void StopTween()
	{
		if( showTween != null ) showTween.Kill();
		if( hideTween != null ) hideTween.Kill();
	}
}
