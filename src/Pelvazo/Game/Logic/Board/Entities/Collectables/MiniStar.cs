/*
 * Models a collectable mini star that raises Collected when picked up. The event passes the
 * collecting entity in CollectEventArgs. The pattern is the same as the other collectables,
 * differing only in type and log text.
 */
using Pelvazo.Game.Data;
using UnityEngine;
using System;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Logic.Board.Entities.Collectables
{
    public class MiniStar : EntityBase, ICollectable
    {
        /// <summary>
        /// Holding an empty handler from construction means subscribers can be added or removed
        /// without the event becoming null.
        /// </summary>
        public event EventHandler Collected = delegate
        {
        };

        public MiniStar (string variation, GameProperties properties) : base(variation)
        {
            Type = EntityType.MiniStar;
        }

        #region ICollectable implementation

        /// <summary>
        /// Raises Collected synchronously, so every handler runs before Collect returns.
        /// </summary>
        public void Collect (EntityBase effector)
        {
            Debug.Log("MiniStar collected");
            if (null != Collected)
                Collected(this, new CollectEventArgs(effector));
        }

        #endregion

        public override string ToString ()
        {
            return string.Format ("[MiniStar]");
        }
    }
}
