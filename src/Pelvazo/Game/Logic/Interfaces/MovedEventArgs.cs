/*
 * Carries the tiles of a move; the list is stored as passed, so later changes to it show through.
 */
using System.Collections.Generic;
using System;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Board;
namespace Pelvazo.Game.Logic.Interfaces
{
    public class MovedEventArgs : EventArgs
    {
        public MovedEventArgs(List<TileBase> moves)
        {
            Moves = moves;
        }

        public List<TileBase> Moves
        { get; private set; }
    }
}
