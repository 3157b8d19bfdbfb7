/*
 * Carries the direction an AI controller has just handed to its entity, for MoveIssued listeners.
 */
using System;
using Pelvazo.Game.Logic.Board;

namespace Pelvazo.Game.Logic.Controllers
{
    public class ControllerMovedIssuedArgs : EventArgs
    {
        public ControllerMovedIssuedArgs(Direction movement)
        {
            Movement = movement;
        }

        public Direction Movement { get; private set; }
    }
}
