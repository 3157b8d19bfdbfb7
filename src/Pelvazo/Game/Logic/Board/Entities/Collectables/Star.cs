/*
 * Models a collectable star that raises Collected with the collecting entity when picked up. It
 * also records whether the properties marked it as coming from a steal.
 */
using Pelvazo.Game.Data;
using UnityEngine;
using System;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Logic.Board.Entities.Collectables
{
    public class Star : EntityBase, ICollectable
    {
        public event EventHandler Collected = delegate
        {
        };
        /// <summary>
        /// Set once in the constructor from the "stole" property. It is true only when that value
        /// is exactly the string "true".
        /// </summary>
        public bool isFromStole = false;    

        public Star (string variation, GameProperties properties) : base(variation)
        {
            Type = EntityType.Star;
            // The comparison is case-sensitive, so "True" or "1" leave the flag false.
            isFromStole = properties["stole"] == "true";
        }

        #region ICollectable implementation

        /// <summary>
        /// Logs the pickup and raises Collected with this star and the effector in
        /// CollectEventArgs.
        /// </summary>
        public void Collect (EntityBase effector)
        {
            Debug.Log("Star collected");
            if(null != Collected)
                Collected(this, new CollectEventArgs(effector));
        }

        #endregion

        public override string ToString ()
        {
            return string.Format ("[Star]");
        }
    }
}
