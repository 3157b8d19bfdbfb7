/*
 * Base for blocking foes on top of MovableEntity. Attack and Damage only change HP and raise
 * events: Damage lowers HP and reports it, and Kill is separate, raising Killed for whoever
 * decides the enemy is finished. Collide adds a thief's attack on a character that runs into it.
 */
using System;
using Pelvazo.Game.Logic.Board.Entities.Characters;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;

namespace Pelvazo.Game.Logic.Board.Entities.Enemies
{
    /// <summary>
    /// Blocking foe with hit points; the view kills it once HP is down to 0.
    /// </summary>
    public abstract class EnemyBase : MovableEntity, IDamageable, IAttack, IRotatable, ICollidable
    {
        public event EventHandler<DamageEventArgs> Damaged;
        public event EventHandler Killed;
        public event EventHandler Attacked;

        protected EnemyBase(string variation) : base(variation)
        {
        }

        public int HP { get; protected set; }
        public int AttackDamage { get; protected set; }

        public virtual void Attack(IDamageable damagable)
        {
            if (Attacked != null)
                Attacked(this, EventArgs.Empty);
            damagable.Damage(this, AttackDamage);
        }

        /// <summary>
        /// HP can drop below zero; nothing here checks it.
        /// </summary>
        public void Damage(IAttack attack, int damage)
        {
            HP -= damage;
            if (Damaged != null)
                Damaged(this, new DamageEventArgs(attack, damage));
        }

        public void Kill()
        {
            if (Killed != null)
                Killed(this, EventArgs.Empty);
        }

        /// <summary>
        /// A thief robs a character that runs into it; the other enemies only block.
        /// </summary>
        public override void Collide(EntityBase entityEffected, EntityBase entityEffector, TileChangeType type, TileBase tileFrom)
        {
            base.Collide(entityEffected, entityEffector, type, tileFrom);
            // Only an enemy that is also ISteal attacks, and only a character that enters its
            // tile.
            if (entityEffected == this && type == TileChangeType.Enter && this is ISteal && entityEffector is CharacterBase)
                Attack((IDamageable)entityEffector);
        }
    }
}
