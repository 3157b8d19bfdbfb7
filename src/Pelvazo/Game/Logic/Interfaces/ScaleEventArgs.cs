/*
 * Carries a scale factor whose Scale, unlike the other args, stays publicly settable.
 */
using System;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Board;

namespace Pelvazo.Game.Logic.Interfaces
{
    public class ScaleEventArgs : EventArgs
    {
        public ScaleEventArgs()
        {
            
        }

        public float Scale
        { get; set; }
    }
}
