/*
 * Base class for board items that block movement, lose HP when attacked and may leave another
 * entity behind when destroyed. HP and an optional spawn type are read once from the properties at
 * construction. Each Damage call records a DamageMemento for the current move count before
 * lowering HP. A later Undo with that count restores the HP and raises Memento, and the receiver
 * is expected to call UndoFinished, which clears IsMemento and raises DidMemento. Every event is
 * raised only when it has subscribers.
 */
using System;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Memento;
using Pelvazo.Game.Data;
using UnityEngine;

namespace Pelvazo.Game.Logic.Board.Entities.Items
{
    public class DestructableBase : EntityBase, IDamageable, ISpawnEntities, ISpawnTiles, IMemento
    {
        public event EventHandler<DamageEventArgs> Damaged;
        public event EventHandler Killed;
        public event EventHandler<SpawnEntityEventArgs> SpawnedEntity;
        public event EventHandler<SpawnTileEventArgs> SpawnedTile;
        public event EventHandler<DidMementoEventArgs> Memento;
        public event EventHandler<DidMementoEventArgs> DidMemento;

        public int HP { get; private set;}

        public EntityType? Spawns { get; private set; }

        public DestructableBase(string variation, GameProperties properties) : base(variation)
        {
            Blocking = true;

            // Without "hp" the constructor stops early, leaving HP at 0 and Spawns null. If "hp"
            // is present but not numeric, int.Parse throws.
            if (!properties.ContainsKey("hp"))
            {
                Debug.LogError($"{this} can't initialize without HP");
                return;
            }

            HP = int.Parse(properties["hp"]);

            if (!properties.ContainsKey("spawn"))
                return;
            
            try
            {
                // Parsing ignores case. An unknown name is logged and leaves Spawns null, so
                // Destroy then spawns nothing.
                Spawns = (EntityType)Enum.Parse(typeof(EntityType), properties["spawn"], true);
            }
            catch
            {
                Debug.LogException(new Exception("Spawns entity is not correct in data"));
                Spawns = null;
            }
        }

        /// <summary>
        /// Damage only lowers HP, which can go below zero, and raises Damaged; it never calls Kill
        /// or Destroy itself. AddMemento keeps only the first record per turn. So with HP 3, two
        /// hits of 1 during move 5 leave a memento of 3, and Undo(5) brings HP back to 3, not 2.
        /// </summary>
        public void Damage(IAttack attack, int damage)
        {
            DamageMemento mementoInstance = new DamageMemento() { Hp = HP };
            if (Spawns != null)
                mementoInstance.SpawnType = (EntityType)Spawns;
            AddMemento(GameManager.GameMoveCount, mementoInstance);

            HP -= damage;

            Debug.Log($"{this} is damaged: {HP}");

            if (Damaged != null)
                Damaged(this, new DamageEventArgs(attack, damage));
        }

        public virtual void Kill()
        {
            if (Killed != null)
                Killed(this, EventArgs.Empty);
        }

        public void SpawnEntity(EntityType type)
        {
            if (SpawnedEntity != null)
                SpawnedEntity(this, new SpawnEntityEventArgs(Tile.Floor, Tile.X, Tile.Y, type));
        }

        public void SpawnTile(TileType type)
        {
            if (SpawnedTile != null)
                SpawnedTile(this, new SpawnTileEventArgs(this.Tile.Floor, this.Tile.X, this.Tile.Y, type));
        }

        /// <summary>
        /// ムーブ中フラグ
        /// </summary>
        public bool IsMemento { get; private set; }
        
        /// <summary>
        /// 経過記録 ( 追記 / 参照 )
        /// </summary>
        Pelvazo.Game.Logic.Memento.MementoContainer mementoContainerInstance;
        /// <summary>
        /// The container is created lazily on first read. The setter accepts a container only while
        /// none exists, so an assignment after an earlier one, or after any read, is logged and
        /// ignored.
        /// </summary>
        public Pelvazo.Game.Logic.Memento.MementoContainer MementoContainerInstance
        {
            get
            {
                if(this.mementoContainerInstance == null)
                {
                    this.mementoContainerInstance = new Pelvazo.Game.Logic.Memento.MementoContainer();
                }
                return this.mementoContainerInstance;
            }
            set
            {
                if(this.mementoContainerInstance == null)
                {
                    this.mementoContainerInstance = value;
                }
                else
                {
                    UnityEngine.Debug.Log(" already have mementoContainer");
                }
            }
        }

        /// <summary>
        /// Undo the specified moveCount.
        /// </summary>
        /// <param name="moveCount">Move count.</param>
        public void Undo(int moveCount)
        {
            // Only a DamageMemento popped for that exact move count restores HP; any other result
            // leaves HP untouched and raises nothing.
            Pelvazo.Game.Logic.Memento.DamageMemento imemento =
                this.MementoContainerInstance.PopMementoAtTurn(moveCount) as Pelvazo.Game.Logic.Memento.DamageMemento;
            if(imemento != null)
            {
                UnityEngine.Debug.Log(" iMemento back object = " + this + " , hp = " + imemento.Hp);
                HP = imemento.Hp;

                // IsMemento is set only when a Memento subscriber exists. The solvers skip this
                // entity while it is true, so UndoFinished must follow to re-enable them.
                if (Memento != null)
                {
                    this.IsMemento = true;
                    Memento(this, new DidMementoEventArgs(imemento));
                }
            }
        }

        public void UndoFinished(MementoBase mem)
        {
            this.IsMemento = false;
            if (DidMemento != null)
            {
                DidMemento(this, new DidMementoEventArgs(mem));
            }
        }
        
        /// <summary>
        /// The memento is stored only when the container holds nothing for moveCount. Its Hp is
        /// overwritten with the current HP, which is still the pre-damage value because Damage
        /// calls this before subtracting.
        /// </summary>
        protected override void AddMemento(int moveCount, Pelvazo.Game.Logic.Memento.MementoBase mementoData)
        {
            Pelvazo.Game.Logic.Memento.MementoBase m =
                this.MementoContainerInstance.GetMementoAtTurn(moveCount);
            if(m == null)
            {
                // 過去に記録が存在していない ( さらにこのデータは、セーブする前の HP というのをキャストしたとき
                // 既にわかっている ) ので、キャストして再記録してやるぜ
                Pelvazo.Game.Logic.Memento.DamageMemento imemento = 
                    mementoData as Pelvazo.Game.Logic.Memento.DamageMemento;
                imemento.Hp = this.HP; // この Hp ( 保存変数をくっつけてる点に注目 )
                this.MementoContainerInstance.Add(moveCount, mementoData);
            }
        }

        public override void Destroy(EventArgs args = null)
        {
            // The spawn is announced after the base destruction has run, at the coordinates of
            // this entity's Tile.
            base.Destroy(args);

            if (Spawns != null)
                SpawnEntity((EntityType)Spawns);
        }

		public override string ToString()
		{
			return string.Format("[DestructableItem]");
		}
    }
}
