/*
 * Event arguments pairing a created entity with its floor; both are set only in the constructor
 * and are read-only to other classes.
 */
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Floors;

namespace Pelvazo.Game.Logic.Board
{
    public class BoardEntityCreatedArgs : System.EventArgs
    {
        public EntityBase Entity { get; private set; }
        public Floor Floor { get; private set; }

        public BoardEntityCreatedArgs(Floor floor, EntityBase entity)
        {
            this.Floor = floor;
            this.Entity = entity;
        }
    }
}
