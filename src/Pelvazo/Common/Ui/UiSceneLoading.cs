/*
 * Plays a looping idle animation for a loading indicator. The navi part bobs up 20 units and back
 * while the tail and wings rock by 10 degrees, all joined in one DOTween sequence. StartLoading
 * resets the parts and kills any earlier sequence before building a new one, so repeated calls do
 * not stack tweens.
 */
using UnityEngine;
using DG.Tweening;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// 船のローディング.
	/// </summary>
	public class UiSceneLoading : UiLoading {
		public RectTransform navi;
		public RectTransform tail;
		public RectTransform wingLeft;
		public RectTransform wingRight;

		/// <summary>
		/// 演出時間.
		/// </summary>
		public float duration = 0.8f;

		/// <summary>
		/// 演出.
		/// </summary>
		private Tween tween;

		/// <summary>
		/// Start this instance.
		/// </summary>
		void Start () {
			StartLoading();
		}

		/// <summary>
		/// Starts the loading.
		/// </summary>
		public override void StartLoading ()
		{
			ResetPosition();
			PlayAnimation();
		}

		/// <summary>
		/// 位置のリセット.
		/// </summary>
		private void ResetPosition ()
		{
			if(tween != null)
			{
				tween.Kill();
				tween = null;
			}

			// This is the fixed baseline that PlayAnimation adds its 20-unit rise to, so the bob
			// runs between -449 and -429.
			navi.SetLocalPositionY(-449);
			tail.SetLocalRotationZ(0);
			wingLeft.SetLocalRotationZ(0);
			wingRight.SetLocalRotationZ(0);
		}

		/// <summary>
		/// 演出.
		/// </summary>
		private void PlayAnimation ()
		{
			Sequence sequence = DOTween.Sequence();
			
			float top = navi.localPosition.y + 20;
			// Yoyo with int.MaxValue loops keeps the motion going back and forth until the tween
			// is killed.
			sequence.Append( navi.DOLocalMoveY(top, duration).SetEase(Ease.InOutSine).SetLoops(int.MaxValue, LoopType.Yoyo) );
			
			Vector3 angle = new Vector3(0, 0, -10);
			sequence.Join( tail.DOLocalRotate(angle, duration, RotateMode.LocalAxisAdd).SetEase(Ease.InOutSine).SetLoops(int.MaxValue, LoopType.Yoyo) );
			
			angle = new Vector3(0, 0, 10);
			// The wings use 0.3 of the duration, which is 0.24 s with the default 0.8, so they
			// beat faster than the tail sways. LocalAxisAdd adds the angle to the current
			// rotation.
			sequence.Join( wingLeft.DOLocalRotate(angle, duration * 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.InOutSine).SetLoops(int.MaxValue, LoopType.Yoyo) );
			
			angle = new Vector3(0, 0, -10);
			sequence.Join( wingRight.DOLocalRotate(angle, duration * 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.InOutSine).SetLoops(int.MaxValue, LoopType.Yoyo) );

			tween = sequence;
		}
	}
}
