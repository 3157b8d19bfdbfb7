/*
 * Contract for an item that an entity collects; Collect gets the collecting entity and Collected
 * is raised.
 */
using System;

using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;

namespace Pelvazo.Game.Logic.Interfaces
{
    public interface ICollectable
    {
        event EventHandler Collected;

        void Collect(EntityBase effector);
    }
}
