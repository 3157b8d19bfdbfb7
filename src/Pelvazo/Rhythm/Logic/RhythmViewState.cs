/*
 * Steps of the rhythm game's view, from waiting and loading through play, the end of the game,
 * score and restart.
 */
using UnityEngine;

namespace Pelvazo.Rhythm.Logic
{
    public enum RhythmViewState
    {
        Waiting,
		PreLoading,
		Loading,
		Tutorial,

        Starting,
		Running,
		Paused,
		

        GameOver,
        GameComplete,
		GameContinue,

        Score,

        Restarting,

        Finishing,
    }
}
