/*
 * Carries the entity that triggered a collect event, set once in the constructor.
 */
using System;
using Pelvazo.Game.Logic.Board.Entities;

namespace Pelvazo.Game.Logic.Interfaces
{
    public class CollectEventArgs : EventArgs
    {
        public CollectEventArgs(EntityBase effector) 
       {
            Effector = effector;
       }

       public EntityBase Effector
       { get; private set; }
    }
}
