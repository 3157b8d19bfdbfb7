using System;
using System.Linq;
using UnityEngine;
using SolnoTec;
using SolnoTec.UI;
using Pelvazo.Map.Ui;
using Pelvazo.Shop.Ui;
using Pelvazo.Views;
using Pelvazo.Game.Logic.Board.Entities;

namespace Pelvazo.Common.Ui
{
	/// <summary>
	/// Joins the puzzle screen to the rest of the game: StartPuzzle opens GameView on a stage, and
	/// the game's requests to the server (result, bought undo, bought moves) are sent from here.
	/// "MapView" ends on the map of the stage's chapter.
	/// </summary>
	public class PuzzleSceneAdapter : SingletonMonoBehaviour<PuzzleSceneAdapter>
	{
		public StageInfo StageInfo { get; private set; }

		void OnEnable()
		{
			Messenger<GameResult, Action<bool>>.AddListener("PUZZLE_RESULT", OnResult);
			Messenger<Action<bool>>.AddListener("PUZZLE_UNDO", OnUndo);
			Messenger<Action<bool>>.AddListener("PUZZLE_ADD_MOVE", OnAddMove);
			SceneNavigator.Views["MapView"] = ToMap;
		}

		void OnDisable()
		{
			Messenger<GameResult, Action<bool>>.RemoveListener("PUZZLE_RESULT", OnResult);
			Messenger<Action<bool>>.RemoveListener("PUZZLE_UNDO", OnUndo);
			Messenger<Action<bool>>.RemoveListener("PUZZLE_ADD_MOVE", OnAddMove);
			SceneNavigator.Views.Remove("MapView");
		}

		/// <summary>
		/// The stage asset is "puzzle_" + the stage id; the start is paid later, in the game's
		/// character select.
		/// </summary>
		public void StartPuzzle(StageInfo stage, int mate, int move)
		{
			StageInfo = stage;
			var args = new GameOpenArgs(stage.chapterId, stage.id, EntityType.Risa, move, stage.keyNum,
			                            stage.FirstTutorial, stage.isMemento, stage.freeMementoCount);
			SingletonComponent<SceneNavigator>.Instance.Open("GameView", args, true, true);
		}

		void ToMap()
		{
			MapScene.LoadScene(StageInfo.chapterId, -1, -1, null, true);
		}

		/// <summary>
		/// A sent result goes back to the map with the stage cleared, or starts the stage again on
		/// a retry. A failed send answers false and stays.
		/// </summary>
		void OnResult(GameResult result, Action<bool> callback)
		{
			result.stageId = StageInfo.id;
			var request = new GameResultRequest(result);
			request.OnResult = (res) =>
			{
				// A rank-up's coin reward and tutorials come only in this reply; the map shows them.
				AppManager.Instance.GetUserInfo().GetRankUpInfo().SetResult(res.GetDictionary(GameResultRequest.RUNK_UP));
				callback(true);
				if (result.stageRetry)
					StartPuzzle(StageInfo, 0, StageInfo.mateList.Select(m => m.move).FirstOrDefault());
				else
					MapScene.LoadScene(StageInfo.chapterId, -1, result.stageCleard ? StageInfo.id : -1, null, true);
			};
			request.OnFailedResult = () => callback(false);
			request.Send();
		}

		void OnUndo(Action<bool> callback)
		{
			var request = new GameBuyUndoByCoins(StageInfo.id);
			request.OnResult = (res) =>
			{
				LoadingView.Instance.Hide();
				callback(true);
			};
			request.OnCoinLackError = () =>
			{
				OpenShop();
				callback(false);
			};
			request.Send();
		}

		void OnAddMove(Action<bool> callback)
		{
			var request = new GameAddMoveByCoins(StageInfo.id);
			request.OnResult = (res) =>
			{
				LoadingView.Instance.Hide();
				callback(true);
			};
			request.OnCoinLackError = () =>
			{
				OpenShop();
				callback(false);
			};
			request.Send();
		}

		void OpenShop()
		{
			CoinListDialog.Create().Show();
		}
	}
}
