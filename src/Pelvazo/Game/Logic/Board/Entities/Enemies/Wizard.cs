/*
 * Defines a blocking enemy that marks tiles in front of it for attack instead of striking
 * directly. Effect first destroys every effect this wizard created on the tiles in TilesEffected.
 * It then walks the path that PathSolver returns along Orientation. For each tile reached, up to
 * AttackRange, it raises Effected. PathSolver must be assigned before Effect runs.
 */
using Constants;
using System;
using System.Collections.Generic;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Data;
using Pelvazo.Game.Logic.Interfaces;
using SolnoTec.ExtensionMethods;
using Pelvazo.Game.Logic.Board.Entities.Heroes;
using Pelvazo.Game.Logic.Memento;
using Pelvazo.Game.Logic.Board.Effects;
using Pelvazo.Game.Logic.Board.World;

namespace Pelvazo.Game.Logic.Board.Entities.Enemies
{
    public class Wizard : EnemyBase, IEffector
    {
        // IEffector
        public event EventHandler<EffectedEventArgs> Effected;

        public Wizard(string variation, GameProperties properties)
            : base(variation)
        {
            Blocking = true;
            Type = EntityType.Wizard;
            HP = 10;

            AttackDamage = 1;
            AttackRange = 1;

            // IEffector
            TilesEffected = new List<TileBase>();

            // With no "direction" key the constructor logs and stops early, leaving Orientation at
            // its default.
            if (!properties.ContainsKey("direction"))
            {
                UnityEngine.Debug.LogError(this + " can't initialize without Direction");
                return;
            }

            Orientation = (Direction)Enum.Parse(typeof(Direction), properties["direction"]);
        }

        public int AttackRange
        {
            get;
            protected set;
        }

        /// <summary>
        /// Effect dereferences this without a null check, so it must be set first.
        /// </summary>
        public PathSolver PathSolver
        {
            get;
            set;
        }

        // IEffector
        public bool IsActive
        {
            get;
            private set;
        }

        public List<TileBase> TilesEffected
        {
            get;
            private set;
        }

        public void Effect()
        {
            // Looping over clones lets effect.Destroy change the underlying collections without
            // breaking the enumeration.
            foreach (var tile in TilesEffected.Clone())
                foreach (var effect in tile.Effects.Clone())
                {
                    // Effects that came from other origins stay on the tile.
                    if (effect.EffectOrigin != this) continue;
                    effect.Destroy();
                }

            var path = this.PathSolver.GetPath(Tile, Orientation);
            var count = 0;

            // The walk stops at the first null tile, or at a tile that cannot be entered from the
            // opposite of Orientation. It also stops once AttackRange tiles are affected. For
            // example, with AttackRange 1 and path [A, B], A is affected and count becomes 1, so
            // the loop breaks at B.
            foreach (var pathTile in path)
            {
                // Break if Tile can't be entered from the opposite
                // this way we keep the ground effect to the tile
                if (pathTile == null || !pathTile.CanEnter(Orientation.Opposite()) ||
                    count >= AttackRange)
                    break;
                
                count++;
                // No effect object is created here; the tile is only announced through the
                // Effected event.
                ApplyEffect(pathTile);
            }
        }

        private void ApplyEffect(TileBase tile)
        {
            if (tile == null)
                return;

            // The event carries the wizard, the tile, EffectType.Attack and the string "default".
            // With no subscribers, the tile gets nothing.
            if (Effected != null)
                Effected(this, new EffectedEventArgs(this, tile, EffectType.Attack, "default"));
        }

        public override string ToString() { return string.Format("[Wizard]"); }
    }
}
