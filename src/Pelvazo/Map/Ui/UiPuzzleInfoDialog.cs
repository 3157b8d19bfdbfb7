using System;
using System.Collections;
using Pelvazo.Common.Ui;
using UnityEngine;

namespace Pelvazo.Map.Ui {
	/// <summary>
	/// In-game start dialog of a puzzle: the player picks one of the stage's mates, then starts
	/// with a heart (or coins, through the base). Closing it without a start raises cancel.
	/// </summary>
	public class UiPuzzleInfoDialog : StageInfoDialog {

		public event Action<int,int> selectMate;
		public event Action<int,int,int,int> start;
		public event Action cancel;

		bool started;

		/// <summary>
		/// move is the count the game starts with until a mate is picked.
		/// </summary>
		public static UiPuzzleInfoDialog Create(StageInfo info, int move)
		{
			var obj = Instantiate( Resources.Load<UiPuzzleInfoDialog>( "UiPuzzleInfoDialog" ) );
			obj.stageInfo = info;
			return obj;
		}

		/// <summary>
		/// Button of a mate: only a mate the player has can be picked.
		/// </summary>
		public void SelectMate(int mateId)
		{
			var mate = stageInfo.mateList.Find( m => m.id == mateId );
			if( mate == null || !mate.have ) return;
			if( selectMate != null ) selectMate( mate.id, mate.move );
		}

		public override void OnPositive()
		{
			base.OnPositive();
			SendRequestByHp();
		}

		/// <summary>
		/// The start request leaves the loading view up; the play counts go to the game.
		/// </summary>
		protected override void OnGameStartResponce(object res)
		{
			started = true;
			LoadingView.Instance.Hide();
			var dic = res as IDictionary ?? new Hashtable();
			if( start != null ) start( dic.GetInt( "total_play_count" ), dic.GetInt( "total_clear_count" ), dic.GetInt( "stage_play_count" ), dic.GetInt( "stage_clear_count" ) );
		}

		public override void OnHideAnimationFinished()
		{
			if( !started && cancel != null ) cancel();
			base.OnHideAnimationFinished();
		}
	}
}
