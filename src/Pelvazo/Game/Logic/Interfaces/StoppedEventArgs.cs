/*
 * Carries the X, Y grid position where something stopped.
 */
using System;

namespace Pelvazo.Game.Logic.Interfaces
{
    public class StoppedEventArgs : EventArgs
    {
        public StoppedEventArgs (int x, int y) 
        {
            X = x;
            Y = y;

        }
        
        public int X{get; private set;}
        public int Y{get; private set;}
    }
}
