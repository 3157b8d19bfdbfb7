/*
 * Base snapshot holding only an orientation; MoveMemento and LuggageMemento inherit it, and
 * through MoveMemento so do the character and soldier mementos.
 */
using UnityEngine;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Floors;
using Pelvazo.Game.Logic.Board.Entities.Items;

namespace Pelvazo.Game.Logic.Memento
{
    public class RotateMemento : MementoBase
    {
        public Pelvazo.Game.Logic.Board.Direction orientation { get; set; }
    }
}
