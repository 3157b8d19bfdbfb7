/*
 * Stage popup for a rhythm stage. It adds the stage title and a high-score badge to the shared
 * StageInfoDialog layout. Its start button pays in hearts through the base request flow, which
 * starts the rhythm game on success.
 */
using Pelvazo.Common.Ui;
using Pelvazo.Shop;
using Pelvazo.Shop.Ui;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Pelvazo.Map.Ui {
	public class RhythmInfoDialog : StageInfoDialog {

		public Text descr;
		public Image highScore;
		
		public static RhythmInfoDialog Create(StageInfo info)
		{
			var obj = Resources.Load<RhythmInfoDialog>( "RhythmInfoDialog" );
			obj = Instantiate( obj );
			obj.stageInfo = info;
			return obj;
		}
		
		protected override void Start()
		{
			descr.text = stageInfo.title;
			
			// If there is no high score above zero, the badge is hidden.
			if (stageInfo.highScore > 0) {
				var label = highScore.GetComponentInChildren<Text>();
				label.text = "<size=30>ハイスコア</size>  " + stageInfo.highScore.ToString();
			} else {
				highScore.gameObject.SetActive(false);
			}

			base.Start();
		}

		public override void OnPositive()
		{
			base.OnPositive();
			SendRequestByHp();
		}
		
		protected override void OnGameStartResponce(object obj)
		{
			SingletonMonoBehaviour<RhythmSceneAdapter>.Instance.StartRhythm( this.stageInfo );
		}
	}
	
}
