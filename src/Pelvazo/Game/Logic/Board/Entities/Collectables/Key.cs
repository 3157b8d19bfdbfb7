/*
 * Models a collectable key that announces its pickup through the Collected event. The event's
 * arguments carry the entity that collected it.
 */
using UnityEngine;
using System;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Logic.Board.Entities.Collectables
{
    public class Key : EntityBase, ICollectable
    {
        /// <summary>
        /// Starts with an empty handler, so raising the event never hits a null delegate even with
        /// no subscribers.
        /// </summary>
        public event EventHandler Collected = delegate
        {
        };

        public Key (string variation) : base(variation)
        {
            Type = EntityType.Key;
        }

        #region ICollectable implementation

        /// <summary>
        /// Logs the pickup, then raises Collected with this key as the sender and the effector
        /// wrapped in CollectEventArgs.
        /// </summary>
        public void Collect (EntityBase effector)
        {
            Debug.Log("Key collected");
            if(null != Collected)
                Collected(this, new CollectEventArgs(effector));
        }

        #endregion

        public override string ToString ()
        {
            return string.Format ("[Key]");
        }
    }
}
