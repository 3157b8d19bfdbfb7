/*
 * Defines a blocking enemy whose attack steals from its target instead of dealing damage. Attack
 * passes only targets that also implement IStealable on to Steal. Steal calls Stole on the target
 * and then raises Stealed. The constructor reads the facing from the "direction" property.
 */
using Constants;
using System;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Data;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Memento;

namespace Pelvazo.Game.Logic.Board.Entities.Enemies
{
    public class Thief : EnemyBase, ISteal
    {
        // ISteal
        public event EventHandler Stealed;

        public Thief(string variation, GameProperties properties)
            : base(variation)
        {
            Blocking = true;
            Type = EntityType.Thief;
            HP = 10;

            Range = 1;
            AttackDamage = 1;

            // Without a "direction" key the constructor logs and returns early, so Orientation
            // keeps its default value. The HP, Range and damage set above still apply.
            if (!properties.ContainsKey("direction"))
            {
                UnityEngine.Debug.LogError(this + " can't initialize without Direction");
                return;
            }

            // Enum.Parse throws if the stored string is not a Direction member name.
            Orientation = (Direction)Enum.Parse(typeof(Direction), properties["direction"]);
        }

        // ISteal
        public int Range
        {
            get;
            protected set; 
        }

        public override void Attack(IDamageable damagable)
        {
            // A damageable target that is not stealable is ignored, so the thief does nothing to
            // it.
            var stealable = damagable as IStealable;
            if (stealable == null)
                return;

            Steal(stealable);
        }

        public void Steal(IStealable stealable)
        {
            // The thief passes itself and EntityType.Star; the stealable target decides what
            // happens.
            stealable.Stole(this, EntityType.Star);

            // Stealed fires after Stole returns, and only when it has subscribers.
            if (Stealed != null)
                Stealed(this, EventArgs.Empty);
        }

        public override string ToString() { return string.Format("[Thief]"); }
    }
}
