/*
 * Defines five playable characters on CharacterBase. Each constructor sets the EntityType, and
 * most also set attack damage and HP. Each character overrides NeedCutin, which scans the floor's
 * two-dimensional tile grid for a board feature specific to that character. Four of the five
 * override cutinSkillDuration. Daniel and Emeralda filter incoming damage before it reaches the
 * base class. Emeralda's one-use ignoreEffect counter is saved into mementos and restored on undo,
 * so it must round-trip with the base memento data. Noa jumps in its current orientation.
 */
using System;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Entities.Characters;
using Pelvazo.Game.Logic.Board.Entities.Collectables;
using Pelvazo.Game.Logic.Board.Tiles;
using UnityEngine;


namespace Pelvazo.Game.Logic.Board.Entities.Characters
{
    public class Daniel : CharacterBase
    {
        /// <summary>
        /// Risa is the only character here without this override, so Risa keeps the base value.
        /// </summary>
        public override float cutinSkillDuration { get { return 0.6f; } }

        public Daniel(string variation, Pelvazo.Game.Data.GameProperties properties = null) : base(variation, properties)
        {
            Type = EntityType.Daniel;
            AttackDamage = 1;
            HP = 1;
        }

        /// <summary>
        /// Only a MagnetEffect whose EffectOrigin is a Magnet effector is dropped. The method
        /// returns without calling base.Damage at all. A MagnetEffect from any other origin, and
        /// every other attacker, falls through to normal damage.
        /// </summary>
        public override void Damage(Interfaces.IAttack attacker, int damage)
        {
            var magnetEffect = attacker as Pelvazo.Game.Logic.Board.Effects.MagnetEffect;
            if (magnetEffect != null && magnetEffect.EffectOrigin is Pelvazo.Game.Logic.Board.Entities.Effectors.Magnet)
            {
                Debug.Log(this + " avoid the attack by " + attacker);
                return;
            }
            base.Damage(attacker, damage);
        }

        /// <summary>
        /// Scans rows via GetLength(0) and columns via GetLength(1), skipping null cells, and stops
        /// at the first tile holding a Magnet entity. For example, on a 2x3 grid with a magnet at
        /// [1,0], four cells are visited before it returns true. A board with no magnet returns
        /// false.
        /// </summary>
        public override bool NeedCutin()
        {
            var floor = Tile.Floor;
            var tileArray = floor.BoardTiles;
            for (int row = 0; row < tileArray.GetLength(0); row++)
            {
                for (int col = 0; col < tileArray.GetLength(1); col++)
                {
                    var tile = tileArray[row, col];
                    if (tile != null && tile.GetEntityAtType(EntityType.Magnet) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override string ToString()
        {
            return string.Format("[Daniel]");
        }
    }

    public class Emeralda : CharacterBase
    {
        public override float cutinSkillDuration { get { return 1.0f; } }
        /// <summary>
        /// Counts shield charges and starts at one. A blocked enemy attack and a blocked steal draw
        /// from this same counter, so with the default value only the first of them is avoided.
        /// </summary>
        public int ignoreEffect = 1;

        public Emeralda(string variation, Pelvazo.Game.Data.GameProperties properties = null) : base(variation, properties)
        {
            Type = EntityType.Emeralda;
        }

        /// <summary>
        /// Only Wizard and Soldier attackers can be blocked, and only while ignoreEffect is
        /// positive. For example, with ignoreEffect at 1, a Wizard hit goes to base.Damage with 0
        /// and leaves the counter at 0. A second Wizard hit then passes its full damage through.
        /// </summary>
        public override void Damage(Interfaces.IAttack attacker, int damage)
        {
            var wizardAttacker = attacker as Enemies.Wizard;
            var soldierAttacker = attacker as Enemies.Soldier;
            var isEnemyAttacker = (wizardAttacker != null || soldierAttacker != null);
            
            if (isEnemyAttacker && ignoreEffect > 0)
            {
                Debug.Log(this + " avoid the attack by " + attacker);
                // Calls the base handler with zero damage rather than skipping it, so the base
                // class still processes the hit.
                base.Damage(attacker, 0);
                ignoreEffect--;
                // A blocked Soldier is turned to its nextDirection. The assignment to IRotatable
                // compiles only because Soldier implements that interface.
                if (soldierAttacker != null)
                {
                    Interfaces.IRotatable rotatable = soldierAttacker;
                    if (rotatable != null) rotatable.Rotate(soldierAttacker.nextDirection);
                }
                return;
            }
            Debug.Log(this + " attack by " + attacker + ", damage = " + damage);

            base.Damage(attacker, damage);
        }

        /// <summary>
        /// Checks run in order: no items of the requested type means nothing happens and no charge
        /// is spent. Otherwise a charge blocks the steal, but not while IsMemento is set. Only
        /// after both checks is the steal passed to the base class.
        /// </summary>
        public override void Stole(Interfaces.ISteal stealer, EntityType type)
        {
            var entities = collectedItems[type];
            if (entities == null || entities.Count == 0)
            {
                Debug.Log(this + " Can't be steal");
                return;
            }
            if (!IsMemento && ignoreEffect > 0)
            {
                Debug.Log("Emeralda avoid the steal of " + stealer);
                // The null attacker and zero damage mirror the blocked-attack path, so the base
                // damage handler runs for a blocked steal too.
                base.Damage(null, 0);
                ignoreEffect -=1;
                return;
            }
            base.Stole(stealer, type);
        }
        

        /// <summary>
        /// ignoreEffect is restored from the memento for the given turn before base.Undo runs. A
        /// turn with no CharacterMemento leaves the current counter unchanged.
        /// </summary>
        public override void Undo(int moveCount)
        {
            var memento = MementoContainerInstance.GetMementoAtTurn(moveCount) as Pelvazo.Game.Logic.Memento.CharacterMemento;
            if (memento != null)
            {
                ignoreEffect = memento.IgnoreEffect;
            }

            base.Undo(moveCount);
        }

        /// <summary>
        /// The counter is written only when the turn has no memento yet. In that case the data is
        /// added first and then read back, and IgnoreEffect is stamped on the stored object. If a
        /// memento already exists, only the base handling runs and the counter is not recorded.
        /// </summary>
        protected override void AddMemento(int moveCount, Pelvazo.Game.Logic.Memento.MementoBase mementoData)
        {
            var memento = MementoContainerInstance.GetMementoAtTurn(moveCount);
            if (memento == null)
            {
                MementoContainerInstance.Add(moveCount, mementoData);

                memento = MementoContainerInstance.GetMementoAtTurn(moveCount);
                var characterMemento = memento as Pelvazo.Game.Logic.Memento.CharacterMemento;
                characterMemento.IgnoreEffect = ignoreEffect;
            }
            else
            {
                base.AddMemento(moveCount, mementoData);
            }
        }

        /// <summary>
        /// Returns true at the first non-null tile holding a Soldier, a Wizard or a Thief. These
        /// are the attackers and stealers that the Damage and Stole overrides can block.
        /// </summary>
        public override bool NeedCutin()
        {
            var floor = Tile.Floor;
            var tileArray = floor.BoardTiles;
            for (int row = 0; row < tileArray.GetLength(0); row++)
            {
                for (int col = 0; col < tileArray.GetLength(1); col++)
                {
                    var tile = tileArray[row, col];
                    if (tile != null && tile.GetEntityAtType(EntityType.Soldier) != null) return true;
                    if (tile != null && tile.GetEntityAtType(EntityType.Wizard) != null) return true;
                    if (tile != null && tile.GetEntityAtType(EntityType.Thief) != null) return true;
                }
            }
            return false;
        }

        public override string ToString()
        {
            return string.Format("[Emeralda]");
        }
    }

    public class Noa : CharacterBase
    {
        public override float cutinSkillDuration { get { return 1.5f; } }
        /// <summary>
        /// Defaults to true. When the "hudFlag" property is present, the flag becomes true only for
        /// the exact string "1", so any other value disables it.
        /// </summary>
        protected bool hudFlag = true;

        public Noa(string variation, Pelvazo.Game.Data.GameProperties properties = null) : base(variation, properties)
        {
            Type = EntityType.Noa;
            AttackDamage = 1;
            HP = 1;

            if (properties != null && properties.ContainsKey("hudFlag"))
            {
                hudFlag = properties["hudFlag"].Equals("1");
            }
        }

        /// <summary>
        /// A call made while already jumping is ignored. Otherwise the jump direction is the
        /// character's own Orientation, and the tile is cast to TileBase before DoJump.
        /// </summary>
        public override void Jump(Interfaces.IInteractable tile)
        {
            if (IsJumping) return;

            var direction = Orientation;
            var convertTile = tile as Pelvazo.Game.Logic.Board.Tiles.TileBase;
            DoJump(convertTile, direction);
        }

        public override bool NeedCutin()
        {
            var floor = Tile.Floor;
            var tileArray = floor.BoardTiles;
            for (int row = 0; row < tileArray.GetLength(0); row++)
            {
                for (int col = 0; col < tileArray.GetLength(1); col++)
                {
                    var tile = tileArray[row, col];
                    // Because hudFlag is tested inside the loop, a false flag still scans every
                    // tile and then returns false. Any Pitfall tile is enough when the flag is
                    // true.
                    if (tile != null && tile.Type == TileType.Pitfall && hudFlag)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override string ToString()
        {
            return string.Format("[Noa]");
        }
    }

    public class Pierrot : CharacterBase
    {
        public override float cutinSkillDuration { get { return 3.0f; } }

        public Pierrot(string variation, Pelvazo.Game.Data.GameProperties properties = null) : base(variation, properties)
        {
            Type = EntityType.Pierrot;
            AttackDamage = 1;
            HP = 1;
        }


        /// <summary>
        /// Returns true at the first non-null tile holding a Treasure entity, and false if the
        /// whole grid has none.
        /// </summary>
        public override bool NeedCutin()
        {
            var floor = Tile.Floor;
            var tileArray = floor.BoardTiles;
            for (int row = 0; row < tileArray.GetLength(0); row++)
            {
                for (int col = 0; col < tileArray.GetLength(1); col++)
                {
                    var tile = tileArray[row, col];
                    if (tile != null && tile.GetEntityAtType(EntityType.Treasure) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override string ToString()
        {
            return string.Format("[Pierrot]");
        }
    }

    public class Risa : CharacterBase
    {
        public Risa(string variation, Pelvazo.Game.Data.GameProperties properties = null) : base(variation, properties)
        {
            Type = EntityType.Risa;
            AttackDamage = 2;
            HP = 1;
        }


        /// <summary>
        /// Risa has AttackDamage 2, double the other characters that set it. This method triggers
        /// when any non-null tile holds a Block entity.
        /// </summary>
        public override bool NeedCutin()
        {
            var floor = Tile.Floor;
            var tileArray = floor.BoardTiles;
            for (int row = 0; row < tileArray.GetLength(0); row++)
            {
                for (int col = 0; col < tileArray.GetLength(1); col++)
                {
                    var tile = tileArray[row, col];
                    if (tile != null && tile.GetEntityAtType(EntityType.Block) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public override string ToString()
        {
            return string.Format("[Risa]");
        }
    }
}
