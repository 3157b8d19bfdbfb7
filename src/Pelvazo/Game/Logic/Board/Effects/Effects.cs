using System;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Entities.Items;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Logic.Board.Effects
{
    /// <summary>
    /// An effect laid on a tile by an effector; Destroy takes it off the tile.
    /// </summary>
    public abstract class EffectBase : IEffect
    {
        public event EventHandler Activated;
        public event EventHandler Destroyed;

        protected EffectBase(IEffector origin, TileBase tile)
        {
            EffectOrigin = origin;
            Tile = tile;
        }

        public IEffector EffectOrigin { get; private set; }
        public TileBase Tile { get; private set; }
        public int Priority { get; protected set; }

        public abstract bool Apply(EntityBase entity);

        protected void OnActivated()
        {
            if (Activated != null)
                Activated(this, EventArgs.Empty);
        }

        public void Destroy()
        {
            Tile.Effects.Remove(this);
            if (Destroyed != null)
                Destroyed(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return string.Format("[{0} {1}]", GetType().Name, Tile);
        }
    }

    /// <summary>
    /// Its origin (a wizard) attacks whatever can be damaged passing the tile.
    /// </summary>
    public class AttackEffect : EffectBase
    {
        public AttackEffect(IEffector origin, TileBase tile) : base(origin, tile) { Priority = 1; }

        public override bool Apply(EntityBase entity)
        {
            var damageable = entity as IDamageable;
            var attacker = EffectOrigin as IAttack;
            if (damageable == null || attacker == null)
                return false;
            OnActivated();
            attacker.Attack(damageable);
            return true;
        }
    }

    /// <summary>
    /// The pull of a magnet (a black hole): whatever stops on its line is swallowed. Blocks and
    /// chests stay.
    /// </summary>
    public class MagnetEffect : EffectBase, IAttack
    {
        const int PULL_DAMAGE = 100;

        public event EventHandler Attacked;

        public MagnetEffect(IEffector origin, TileBase tile) : base(origin, tile) { Priority = 0; }

        public void Attack(IDamageable damagable)
        {
            if (Attacked != null)
                Attacked(this, EventArgs.Empty);
            damagable.Damage(this, PULL_DAMAGE);
        }

        public override bool Apply(EntityBase entity)
        {
            var damageable = entity as IDamageable;
            if (damageable == null || entity is DestructableBase)
                return false;
            OnActivated();
            Attack(damageable);
            return true;
        }
    }
}
