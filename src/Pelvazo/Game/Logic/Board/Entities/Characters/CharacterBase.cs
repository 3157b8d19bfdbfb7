/*
 * Implements the player's hero on top of MovableEntity's slide-and-solve cycle. Collide adds
 * picked-up items to collectedItems and notes their kinds in the turn's CharacterMemento, and undo
 * and thieves take items back through Stole. Damage turns HP at or below zero into Die, with a
 * cause chosen from the attacker or from the effect's origin. Jumps and teleports happen in two
 * steps: Jump and Teleport set a flag and raise an event, and the driver must then call JumpFinish
 * or TeleportFinish, which clear the flag and end the move.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvazo.Game.Data;
using Pelvazo.Game.Logic.Board.Effects;
using Pelvazo.Game.Logic.Board.Entities.Enemies;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Memento;
using Pelvazo.Game.Logic.Objectives;
using Pelvazo.Game.Logic.Objectives.Results;

namespace Pelvazo.Game.Logic.Board.Entities.Characters
{
    /// <summary>
    /// The player's hero: slides, picks up what it runs into, jumps, teleports, and dies with the
    /// cause that the game-over popup reads.
    /// </summary>
    public abstract class CharacterBase : MovableEntity, IControllable, IMovable, IRotatable, IDamageable, IAttack,
        IStealable, IMemento, ITeleportable, IJumpable, ICollidable, IFeel, ICutin, ICutinSkill
    {
        public event EventHandler<DamageEventArgs> Damaged;
        public event EventHandler Killed;
        public event EventHandler Attacked;
        public event EventHandler<StolenEventArgs> Stolen;
        public event EventHandler<TeleportingEventArgs> Teleporting;
        public event EventHandler Teleported;
        public event EventHandler<JumpEventArgs> Jumping;
        public event EventHandler Jumped;
        public event EventHandler Felt;

        /// <summary>What the character holds, by kind; undo and thefts take from it.</summary>
        protected Dictionary<EntityType, List<EntityBase>> collectedItems = new Dictionary<EntityType, List<EntityBase>>
        {
            { EntityType.Key, new List<EntityBase>() },
            { EntityType.Star, new List<EntityBase>() },
            { EntityType.MiniStar, new List<EntityBase>() },
        };

        /// <summary>Properties may be null (the map shows a character with none).</summary>
        protected CharacterBase(string variation, GameProperties properties) : base(variation)
        {
            // With 1 HP, any damage of 1 or more kills at once.
            HP = 1;
            AttackDamage = 1;
        }

        public virtual float cutinSkillDuration { get { return 1.0f; } }
        public abstract bool NeedCutin();

        public int HP { get; protected set; }
        public int AttackDamage { get; protected set; }
        public bool IsTeleporting { get; private set; }
        public bool IsJumping { get; private set; }
        public Feel Feeling { get; private set; }

        protected override MoveMemento CreateMemento() { return new CharacterMemento(); }

        public override void Collide(EntityBase entityEffected, EntityBase entityEffector, TileChangeType type, TileBase tileFrom)
        {
            // The base call flags a blocking entity ahead as a collision, and the pickup below
            // does not depend on that flag.
            base.Collide(entityEffected, entityEffector, type, tileFrom);
            var collectable = entityEffected as ICollectable;
            // Picks up only on this character's own Enter and only while it is alive.
            // collectedItems has lists only for Key, Star and MiniStar, so the indexer below
            // throws KeyNotFoundException for a collectable of any other type.
            if (entityEffector != this || type != TileChangeType.Enter || collectable == null || dead)
                return;
            collectable.Collect(this);
            collectedItems[entityEffected.Type].Add(entityEffected);
            // The record for this turn is the one HandleMoveDirection made at the start of the
            // move, and adding the kind to it lets undo take the item back. If there is no record
            // for the turn, nothing is noted.
            var memento = MementoContainerInstance.GetMementoAtTurn(GameManager.GameMoveCount) as CharacterMemento;
            if (memento != null)
                memento.CollectedTypes.Add(entityEffected.Type);
        }

        public void Attack(IDamageable damageable)
        {
            if (Attacked != null)
                Attacked(this, EventArgs.Empty);
            damageable.Damage(this, AttackDamage);
        }

        public virtual void Damage(IAttack attacker, int damage)
        {
            HP -= damage;
            if (Damaged != null)
                Damaged(this, new DamageEventArgs(attacker, damage));
            if (HP > 0)
                return;

            // Picks the cause: an effect is traced to its EffectOrigin, and any other attacker is
            // taken as the entity itself. MagnetEffect is tested first, so a magnet kill always
            // gives DiedFromMagnet. Example: a wizard's AttackEffect calls the wizard's Attack, so
            // attacker and origin are that Wizard and the result is DiedFromWizard with its
            // variation.
            var effect = attacker as IEffect;
            var origin = (effect != null ? (object)effect.EffectOrigin : attacker) as EntityBase;
            if (attacker is MagnetEffect)
                Die(ResultType.DiedFromMagnet, "default");
            else if (origin is Soldier)
                Die(ResultType.DiedFromSoldier, origin.Variation);
            else if (origin is Wizard)
                Die(ResultType.DiedFromWizard, origin.Variation);
            else
                Die(ResultType.Died, "default");
        }

        public void Kill()
        {
            Die(ResultType.Died, "default");
        }

        /// <summary>
        /// Ends the character: the cause rides on Destroyed, which StayAlive passes on as the
        /// failure.
        /// </summary>
        public void Die(ResultType type, string variation)
        {
            // The dead flag makes a second death a no-op, so Killed and Destroyed fire once.
            if (dead)
                return;
            dead = true;
            // Clears IsMoving without raising Stopped, and from now on ChangeTile and
            // FinishChangeTile return early.
            EndMove();
            if (Killed != null)
                Killed(this, EventArgs.Empty);
            Destroy(new ObjectivesEventArgs(type, new List<IObjective>(), variation));
        }

        /// <summary>
        /// Takes one item of the kind, if any is held; it is dropped on the tile behind.
        /// </summary>
        public virtual void Stole(ISteal stealer, EntityType type)
        {
            var items = collectedItems[type];
            if (items.Count == 0)
                return;
            // The last item of the kind is the one taken. The drop tile is the neighbour opposite
            // Orientation, or the character's own tile when Floor.Get gives null there (a hole or
            // off the floor). The event reports that tile, and removing the item from the list is
            // the only state change here.
            items.RemoveAt(items.Count - 1);
            var behind = Orientation.Opposite();
            var location = Tile.Floor.Get(Tile.X + behind.GetXModifier(), Tile.Y + behind.GetYModifier()) ?? Tile;
            if (Stolen != null)
                Stolen(this, new StolenEventArgs(stealer, this, type, location));
        }

        /// <summary>Gives back what was picked up in the undone turn.</summary>
        protected override void OnUndo(MoveMemento memento)
        {
            var characterMemento = memento as CharacterMemento;
            if (characterMemento == null)
                return;
            // Undo has already restored Tile and Orientation, so each item is reported behind the
            // restored position. This happens once per pickup of that turn, with a null stealer.
            foreach (var type in characterMemento.CollectedTypes)
                Stole(null, type);
        }

        #region Jump and teleport
        /// <summary>A spring sends the character on the way the spring says.</summary>
        public virtual void Jump(IInteractable tile)
        {
            // A spring hit during a jump is ignored until JumpFinish clears IsJumping.
            if (IsJumping)
                return;
            var spring = tile as Spring;
            DoJump(tile as TileBase, spring != null ? spring.direction : Orientation);
        }

        public void JumpOn(IInteractable tile)
        {
            Jump(tile);
        }

        /// <summary>
        /// Jumps two tiles on (over one), or one when that is all there is room for; with no place
        /// to land it does nothing.
        /// </summary>
        protected void DoJump(TileBase tile, Direction direction)
        {
            // Tries a landing two tiles on, then one. The event carries the Manhattan distance to
            // the landing and whether the jump was short, and IsJumping stays set until the
            // listener calls JumpFinish.
            var type = JumpEventArgs.Type.Jump;
            var land = PathSolver.GetTileJump(this, direction, 2);
            if (land == null)
            {
                type = JumpEventArgs.Type.JumpShort;
                land = PathSolver.GetTileJump(this, direction, 1);
            }
            if (land == null)
                return;
            IsJumping = true;
            if (Jumping != null)
                Jumping(this, new JumpEventArgs(land, tile, direction, Tile.Distance(land), type));
        }

        public void JumpFinish()
        {
            IsJumping = false;
            EndMove();
            if (Jumped != null)
                Jumped(this, EventArgs.Empty);
        }

        public void JumpOnFinish()
        {
            JumpFinish();
        }

        public void Teleport(TileBase tile)
        {
            // The character is not moved here; the Teleporting listener must do that and then call
            // TeleportFinish.
            IsTeleporting = true;
            if (Teleporting != null)
                Teleporting(this, new TeleportingEventArgs(tile));
        }

        public void TeleportFinish()
        {
            IsTeleporting = false;
            EndMove();
            if (Teleported != null)
                Teleported(this, EventArgs.Empty);
        }
        #endregion

        public override bool HandleMoveDirection(Direction movement)
        {
            // A tunnel whose closed side ends the slide is bumped into.
            var tunnel = PathSolver.GetPath(this, movement).Skip(PathSolver.GetCanEnterTiles(this, movement).Count).FirstOrDefault() as Tunnel;
            // The tunnel is the first tile past the enterable run. For example, a path A, B,
            // tunnel with A and B enterable gives Skip(2) = tunnel. It is bumped only when the
            // slide actually starts, because with no room the base call returns false first.
            if (!base.HandleMoveDirection(movement))
                return false;
            if (tunnel != null)
                tunnel.Bump();
            return true;
        }

        public void Feel(Feel feeling)
        {
            Feeling = feeling;
            if (Felt != null)
                Felt(this, EventArgs.Empty);
        }
    }
}
