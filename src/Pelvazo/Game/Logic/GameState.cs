/*
 * Two state lists: GameState follows the overall game lifecycle, while GameViewState gives the
 * view's finer steps, from loading through play, undo, retry and scoring.
 */
using UnityEngine;

namespace Pelvazo.Game.Logic
{
	public enum GameState
	{
		Starting,
		Running,
		ChangingLevel,
		Paused,
		Ending
	}

	public enum GameViewState
	{
		Waiting,
		PreLoading,
		Loading,
		Tutorial,

		CharacterSelect,
		Ready,
		CutIn,
		CutInSkill,
		Starting,

		Resuming,
		Running,
		Paused,

		BuyUndo,
		GameOver,
		GameComplete,
		GameRetry,
		Score,

		Restarting,
		RestartRequesting,

		NoMoreMove,
		AddMove,
		AddMoving,

		Finishing,
		FinishingGameOver,

		Undo
	}
}
