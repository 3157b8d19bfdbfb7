/*
 * Limits the moves a level allows and fails once the limit is used up. It starts Complete and
 * Required. Callers report moves through OnStartedMove, OnFinishedMove and OnUndoMove, and every
 * write through the CurrentMoves or MaxMoves setter raises ObjectiveUpdate.
 */
using System;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Controllers;
using Pelvazo.Game.Logic.Objectives.Results;
using Pelvazo.Game.Logic.Objectives.ObjectiveTypes;
using System.Collections.Generic;


namespace Pelvazo.Game.Logic.Objectives.Objective {
	public class MoveCounter : ObjectiveBase, IObjective, IObjectiveCounter {

		private IControllerManager aiControllerManager;
		private bool moveStarted;
		private int maxMoves;
		private int currentMoves;

		public MoveCounter(IControllerManager controller, int moves)  {
			Name = "moves";
			Complete = true;
			Required = true;
			maxMoves = moves;
			aiControllerManager = controller;
			RegisterController();
		}

		public override Result Data
		{
			get
			{
				Dictionary<string, int> data = new Dictionary<string, int>();
				data.Add("MaxMoves", this.MaxMoves);
				data.Add("CurrentMoves", this.CurrentMoves);
				return new Result(this.Name, Complete, Failed, data);
			}
		}

		public int MaxMoves
		{
			get
			{
				return maxMoves;
			}
			set
			{
				maxMoves = value;
				this.OnObjectiveUpdate(EventArgs.Empty);
			}
		}
		public int CurrentMoves
		{
			get
			{
				return currentMoves;
			}
			set
			{
				currentMoves = value;
				this.OnObjectiveUpdate(EventArgs.Empty);
			}
		}

		public int LeftCount {
			get {
				// A move in progress already counts against the limit: with MaxMoves 10,
				// CurrentMoves 3 and a move started, 10 - 3 - 1 leaves 6.
				return MaxMoves - CurrentMoves - (moveStarted ? 1 : 0);
			}
		}

		public void HandleBoardEntityCreated(object sender, BoardEntityCreatedArgs e) {
        }

		public void AddMoves(int add) {
			maxMoves += add;
			// maxMoves was written directly, so this self-assignment goes through the CurrentMoves
			// setter to raise ObjectiveUpdate once after the limit changes.
			CurrentMoves = CurrentMoves;
			Complete = true;
		}

		private void RegisterController() {
			aiControllerManager.ActionFinished += OnFinishMove;
		}

		private void DeregisterController() {
			aiControllerManager.ActionFinished -= OnFinishMove;
		}

        public void OnStartedMove() {
            moveStarted = true;
			OnObjectiveUpdate(EventArgs.Empty);
        }

        public void OnFinishedMove() {
			moveStarted = false;
			// While CheatManager reports IsMuteki, finished moves are not counted, but the limit
			// is still checked.
			if (!SingletonMonoBehaviour<CheatManager>.Instance.IsMuteki) {
				CurrentMoves += 1;
			}
			this.CheckComplete();
        }

		private void OnFinishMove(object sender, EventArgs args) {
        }

        public void OnUndoMove() {
            CurrentMoves -= 1;
        }

		private void Reset() {
			Failed = false;
			Complete = true;
            CurrentMoves = 0;
		}

		protected override void CheckComplete() {
			if (!AreDependentObjectivesComplete()) { return; }
			// With a limit of 5, the fifth finished move makes currentMoves 5 and fails the
			// objective; Complete is cleared so its result data no longer reports success.
			if (currentMoves >= maxMoves) {
				Complete = false;
				this.OnObjectiveFailed(EventArgs.Empty);
			}
		}
	}
}
