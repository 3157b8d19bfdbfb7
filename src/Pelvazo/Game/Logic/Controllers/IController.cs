/*
 * Contract for a source of move commands: it raises MoveIssued with the requested move and
 * MoveFinished afterwards, and exposes a flag for whether it takes input.
 */
using System;
using UnityEngine;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Logic.Controllers
{
	public interface IController
	{
		event EventHandler MoveFinished;
		event EventHandler<ControllerMovedIssuedArgs> MoveIssued;

		bool IsAcceptingInput { get; set; }
	}
}
