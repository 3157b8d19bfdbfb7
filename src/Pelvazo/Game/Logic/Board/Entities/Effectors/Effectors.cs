/*
 * Holds entities that act on movers without being characters. Magnet lays its pull by raising
 * Effected for each tile on each of its lines, leaving the listener to build the effects. Luggage
 * reuses MovableEntity, so a push becomes an ordinary slide. Warp finds the floor's other warp and
 * hands the mover to its Teleport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvazo.Game.Data;
using Pelvazo.Game.Logic.Board.Effects;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;
using SolnoTec.ExtensionMethods;

namespace Pelvazo.Game.Logic.Board.Entities.Effectors
{
    /// <summary>
    /// A black hole: it blocks, and lays its pull along the four lines from it up to the first
    /// tile that cannot be entered.
    /// </summary>
    public class Magnet : EntityBase, IEffector
    {
        public event EventHandler<EffectedEventArgs> Effected;

        public Magnet(string variation, GameProperties properties) : base(variation)
        {
            Blocking = true;
            Type = EntityType.Magnet;
            TilesEffected = new List<TileBase>();
        }

        public PathSolver PathSolver { get; set; }
        public List<TileBase> TilesEffected { get; private set; }

        public void Effect()
        {
            // Before laying new pull, destroys the effects this magnet laid on the tiles in
            // TilesEffected, then empties the list. It works on a clone because Destroy removes
            // from tile.Effects.
            foreach (var tile in TilesEffected)
                foreach (var effect in tile.Effects.Clone())
                    if (effect.EffectOrigin == this)
                        effect.Destroy();
            TilesEffected.Clear();

            // Walks the Direction values from Up through Left. Each line stops before the first
            // tile that CanEnter refuses, so that tile gets no pull, and entities on a tile do not
            // stop the line.
            for (var direction = Direction.Up; direction <= Direction.Left; direction++)
                foreach (var tile in PathSolver.GetPath(Tile, direction).TakeWhile(t => t.CanEnter(direction)))
                    if (Effected != null)
                        Effected(this, new EffectedEventArgs(this, tile, EffectType.Magnet, "default"));
        }

        public override string ToString() { return string.Format("[Magnet]"); }
    }

    /// <summary>
    /// A crate: a mover that runs into it pushes it on, and it slides like one.
    /// </summary>
    public class Luggage : MovableEntity, IMovable, IControllable, IRotatable, IDamageable, IMemento, ICollidable
    {
        public event EventHandler<DamageEventArgs> Damaged;
        public event EventHandler Killed;

        public Luggage(string variation) : base(variation)
        {
            Blocking = true;
            Type = EntityType.Luggage;
        }

        public override void Collide(EntityBase entityEffected, EntityBase entityEffector, TileChangeType type, TileBase tileFrom)
        {
            base.Collide(entityEffected, entityEffector, type, tileFrom);
            // Pushed only by another mover's Enter, and only while it is still. Example: a mover
            // on (2,3) entering luggage on (3,3) gives dx = 1, so the luggage slides Right.
            if (entityEffected == this && entityEffector != this && type == TileChangeType.Enter && !IsMoving)
                HandleMoveDirection(tileFrom.GetDirection(Tile));
        }

        public void Damage(IAttack attack, int damage)
        {
            // Damage only reports; luggage has no HP to lose.
            if (Damaged != null)
                Damaged(this, new DamageEventArgs(attack, damage));
        }

        public void Kill()
        {
            if (Killed != null)
                Killed(this, EventArgs.Empty);
        }

        public override string ToString() { return string.Format("[Luggage]"); }
    }

    /// <summary>No rule of its own is known; it only stands on its tile.</summary>
    public class Shadow : EntityBase
    {
        public Shadow(string variation) : base(variation)
        {
            Type = EntityType.Shadow;
        }
    }

    /// <summary>
    /// A mover that ends a step on it is teleported to the other warp of the floor.
    /// </summary>
    public class Warp : EntityBase, ICollidable
    {
        public event EventHandler Collided;

        public Warp(string variation, GameProperties properties) : base(variation)
        {
            Type = EntityType.Warp;
        }

        public bool CanCollide { get { return true; } }

        public void Collide(EntityBase entityEffected, EntityBase entityEffector, TileChangeType type, TileBase tileFrom)
        {
            var teleportable = entityEffector as ITeleportable;
            // Reacts only when a teleportable mover finishes its step on this warp. A mover that
            // is already teleporting is left alone.
            if (entityEffected != this || type != TileChangeType.OnFinish || teleportable == null || teleportable.IsTeleporting)
                return;
            // Takes the first other warp found while scanning BoardTiles, skipping null entries
            // (holes); if there is no other warp, nothing happens.
            var other = Tile.Floor.BoardTiles.Cast<TileBase>()
                .Where(t => t != null).Select(t => t.GetEntityAtType(EntityType.Warp))
                .FirstOrDefault(w => w != null && w != this);
            if (other == null)
                return;
            if (Collided != null)
                Collided(this, EventArgs.Empty);
            teleportable.Teleport(other.Tile);
        }
    }
}
