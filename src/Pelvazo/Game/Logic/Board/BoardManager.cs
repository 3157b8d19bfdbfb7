/*
 * LoadBoard fills floors keyed by floor number, and every tile and entity, at load or later, goes
 * through CreateTile or CreateEntity, which hook their events: destroy events log a TurnRecord,
 * switches and finished moves lay the floor's effects anew, and a star a stealer took is dropped
 * where the stealable shows it. Records are stamped with GameManager.GameMoveCount; spawns are
 * logged only after GameStarted, and nothing is logged while undoing, so Undo's own rebuilding
 * leaves no trace. Undo matches records by that turn number, restores tiles before entities, and
 * hands the rest to each IMemento.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvazo.Game.Data;
using Pelvazo.Game.Logic.Board.Effects;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Entities.Characters;
using Pelvazo.Game.Logic.Board.Floors;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Interfaces;
using SolnoTec.ExtensionMethods;

namespace Pelvazo.Game.Logic.Board
{
    /// <summary>
    /// Builds the floors from a GameBoard, creates tiles, entities and effects on request, and
    /// keeps what each turn destroyed or spawned so Undo can put it back.
    /// </summary>
    public class BoardManager
    {
        /// <summary>
        /// OnTileCreated is raised by CreateTile and again by Undo when a destroyed tile is put
        /// back, so a listener can see the same tile object twice.
        /// </summary>
        public event EventHandler<TileCreatedArgs> OnTileCreated;
        public event EventHandler<BoardEntityCreatedArgs> OnEntityCreated;
        public event EventHandler<EffectCreatedArgs> OnEffectCreated;
        public event EventHandler SkillStart;
        public event EventHandler GameStart;

        /// <summary>
        /// Entity is null for a tile record; Tile is then the destroyed tile, otherwise the tile
        /// the entity stood on when recorded.
        /// </summary>
        class TurnRecord
        {
            public int Turn;
            public EntityBase Entity;
            public TileBase Tile;
        }

        readonly Dictionary<int, Floor> floors = new Dictionary<int, Floor>();
        readonly PathSolver pathSolver = new PathSolver();
        /// <summary>
        /// The properties each entity was made with, kept so Undo can revive a destroyed entity
        /// with the same ones.
        /// </summary>
        readonly Dictionary<EntityBase, GameProperties> entityProperties = new Dictionary<EntityBase, GameProperties>();
        readonly List<TurnRecord> spawned = new List<TurnRecord>();
        readonly List<TurnRecord> destroyed = new List<TurnRecord>();
        /// <summary>
        /// Set by GameStarted; entities created before it are the initial board and are not logged
        /// as spawns, so Undo never removes them.
        /// </summary>
        bool started;
        /// <summary>
        /// True during Undo so the destroys and creations it performs are not logged as part of the
        /// turn.
        /// </summary>
        bool undoing;

        public BoardManager()
        {
            BoardContext = new Dictionary<string, string>();
        }

        /// <summary>Copied into the properties of every entity created.</summary>
        public Dictionary<string, string> BoardContext { get; private set; }

        public bool IsCharacterSelected { get; set; }

        /// <summary>
        /// All tiles of all floors first (a goal must be known before the entities), then the
        /// entities. Characters are not in the data: GameManager puts them on the start tiles.
        /// </summary>
        public void LoadBoard(GameBoard board)
        {
            // A floor number appearing twice makes Dictionary.Add throw.
            foreach (var gameFloor in board.floors)
                floors.Add(gameFloor.floorNum, new Floor(board.width, board.height));

            foreach (var gameFloor in board.floors)
                foreach (var tile in gameFloor.tiles)
                {
                    // An empty or "default" tile variation takes the board's variation; any other
                    // value is kept as written.
                    var variation = string.IsNullOrEmpty(tile.variation) || tile.variation == "default" ? board.variation : tile.variation;
                    CreateTile(floors[gameFloor.floorNum], tile.x, tile.y, tile.type, variation, new GameProperties(tile.properties));
                }

            foreach (var gameFloor in board.floors)
                foreach (var entity in gameFloor.entities)
                {
                    var tile = floors[gameFloor.floorNum].Get(entity.x, entity.y);
                    // An entity placed where the data defined no tile is a data error, not a
                    // skipped entity.
                    if (tile == null)
                        throw new GameDataException(entity.type + " has no tile at " + entity.x + "," + entity.y);
                    CreateEntity(tile, entity.type, entity.variation, new GameProperties(entity.properties));
                }
        }

        public Floor GetFloor(int floorNum)
        {
            return floors[floorNum];
        }

        /// <summary>A tile already at x,y is destroyed and its entities move onto the new one.</summary>
        public TileBase CreateTile(Floor floor, int x, int y, TileType type, string variation, GameProperties properties)
        {
            var tile = TileFactory.CreateTile(type, variation, properties);
            tile.X = x;
            tile.Y = y;
            tile.Floor = floor;
            // When replacing, the old tile's Destroy runs before the new tile is added, and the
            // old tile's entities are pointed at the new one.
            var old = floor.Get(x, y);
            if (old != null)
            {
                old.Destroy();
                foreach (var entity in old.Entities)
                {
                    entity.Tile = tile;
                    tile.Add(entity);
                }
            }
            floor.Add(tile);
            // The lambda captures this tile, so the record names it; Record ignores the event
            // while undoing.
            tile.Destroyed += (sender, e) => Record(destroyed, null, tile);

            var switchable = tile as ISwitchable;
            // Switching a tile lays the effects of its whole floor anew, not just those near the
            // tile.
            if (switchable != null)
                switchable.Switched += (sender, e) => UpdateEffects(floor);

            if (OnTileCreated != null)
                OnTileCreated(this, new TileCreatedArgs(floor, tile));
            return tile;
        }

        public EntityBase CreateEntity(TileBase tile, EntityType type, string variation, GameProperties properties)
        {
            // A null properties is replaced so the context copy has somewhere to go; BoardContext
            // keys overwrite same-named keys from the entity's own data.
            if (properties == null)
                properties = new GameProperties(null);
            foreach (var context in BoardContext)
                properties[context.Key] = context.Value;

            var entity = EntityFactory.CreateEntity(type, variation, properties);
            entity.Tile = tile;
            tile.Add(entity);
            // The stored object already holds the context; when Undo revives an entity with it,
            // the current context is written into it again.
            entityProperties[entity] = properties;

            // Every controllable and every effector shares the one PathSolver of this board.
            var controllable = entity as IControllable;
            if (controllable != null)
                controllable.PathSolver = pathSolver;
            var effector = entity as IEffector;
            if (effector != null)
                effector.PathSolver = pathSolver;

            // Every entity's destroy is recorded, characters included; Undo skips characters when
            // reviving.
            entity.Destroyed += (sender, e) => Record(destroyed, entity, null);
            var stealable = entity as IStealable;
            if (stealable != null)
                stealable.Stolen += DropStolen;
            var movable = entity as IMovable;
            // Stopping, jumping and teleporting all end a move the same way.
            if (movable != null)
                movable.Stopped += (sender, e) => MoveEnded(entity);
            var jumpable = entity as IJumpable;
            if (jumpable != null)
                jumpable.Jumped += (sender, e) => MoveEnded(entity);
            var teleportable = entity as ITeleportable;
            if (teleportable != null)
                teleportable.Teleported += (sender, e) => MoveEnded(entity);

            // Record also ignores this while undoing, so entities revived by Undo are not logged
            // as spawns.
            if (started)
                Record(spawned, entity, null);

            if (OnEntityCreated != null)
                OnEntityCreated(this, new BoardEntityCreatedArgs(tile.Floor, entity));
            return entity;
        }

        void Record(List<TurnRecord> list, EntityBase entity, TileBase tile)
        {
            // The turn is read when the event fires; with no tile given, the entity's current tile
            // is stored, which is where Undo revives it.
            if (!undoing)
                list.Add(new TurnRecord() { Turn = GameManager.GameMoveCount, Entity = entity, Tile = tile ?? entity.Tile });
        }

        /// <summary>
        /// A stolen star falls where the stealable shows it. Like any spawn, undoing the turn takes
        /// it away (the theft itself is not given back).
        /// </summary>
        void DropStolen(object sender, StolenEventArgs e)
        {
            // Only stars taken by an actual stealer are dropped; other items or a null stealer
            // leave nothing.
            if (e.EntityStealer == null || e.ItemType != EntityType.Star)
                return;
            var properties = new GameProperties(null);
            properties["stole"] = "true";
            CreateEntity(e.ItemLocation, EntityType.Star, string.Empty, properties);
        }

        public IEffect CreateEffect(IEffector effector, TileBase tile, EffectType type, string variation, GameProperties properties)
        {
            IEffect effect;
            // Any type other than Magnet makes an AttackEffect.
            if (type == EffectType.Magnet)
                effect = new MagnetEffect(effector, tile);
            else
                effect = new AttackEffect(effector, tile);
            tile.Effects.Add(effect);
            // TilesEffected stays free of duplicates even when one effector lays several effects
            // on the same tile.
            if (!effector.TilesEffected.Contains(tile))
                effector.TilesEffected.Add(tile);

            if (OnEffectCreated != null)
                OnEffectCreated(this, new EffectCreatedArgs(effect, tile, type, variation));
            return effect;
        }

        IEnumerable<EntityBase> Entities(Floor floor)
        {
            // A snapshot list, so callers' loops are not disturbed when entities are created or
            // destroyed during them.
            return floor.BoardTiles.Cast<TileBase>().Where(t => t != null).SelectMany(t => t.Entities).ToList();
        }

        /// <summary>Every effector of the floor lays its effects anew.</summary>
        public void UpdateEffects(Floor floor)
        {
            foreach (var effector in Entities(floor).OfType<IEffector>())
                effector.Effect();
        }

        /// <summary>
        /// After each move the effects are laid anew, and a magnet's pull takes whatever stands on
        /// its lines.
        /// </summary>
        void MoveEnded(EntityBase entity)
        {
            // The floor is taken from the entity's tile after the move, so only that floor is
            // relaid.
            var floor = entity.Tile.Floor;
            UpdateEffects(floor);
            // Tiles and each tile's magnet effects are snapshotted with ToList before the pulls
            // run, since a pull can move entities between tiles.
            foreach (var tile in floor.BoardTiles.Cast<TileBase>().Where(t => t != null).ToList())
                foreach (var effect in tile.Effects.OfType<MagnetEffect>().ToList())
                    foreach (var target in tile.Entities.Clone())
                        effect.Apply(target);
        }

        public void GameStarted()
        {
            started = true;
            if (GameStart != null)
                GameStart(this, EventArgs.Empty);
        }

        public void SkillStarted()
        {
            if (SkillStart != null)
                SkillStart(this, EventArgs.Empty);
        }

        /// <summary>
        /// Undoes the turn GameManager.GameMoveCount (the counter is rolled back first): what that
        /// turn spawned goes, the tiles and entities it destroyed come back, then every memento
        /// holder restores itself.
        /// </summary>
        public void Undo()
        {
            // Example: if GameManager.GameMoveCount is 5 at the call, only records stamped 5 are
            // undone; records of other turns stay.
            int turn = GameManager.GameMoveCount;
            undoing = true;

            // A spawned entity still standing on its tile is force-destroyed; one already gone
            // from its tile is skipped.
            var spawnedNow = spawned.Where(r => r.Turn == turn).Select(r => r.Entity).ToList();
            spawned.RemoveAll(r => r.Turn == turn);
            foreach (var entity in spawnedNow)
                if (entity.Tile.Entities.Contains(entity))
                    entity.ForceDestroy();

            var destroyedNow = destroyed.Where(r => r.Turn == turn).ToList();
            destroyed.RemoveAll(r => r.Turn == turn);
            // Tiles come back first so revived entities find their tile on the floor; the same
            // tile object is re-added, not rebuilt.
            foreach (var record in destroyedNow.Where(r => r.Entity == null))
            {
                record.Tile.Floor.Add(record.Tile);
                if (OnTileCreated != null)
                    OnTileCreated(this, new TileCreatedArgs(record.Tile.Floor, record.Tile));
            }
            // Skips characters and any entity this turn both spawned and destroyed, which stays
            // gone.
            foreach (var record in destroyedNow.Where(r => r.Entity != null && !(r.Entity is CharacterBase) && !spawnedNow.Contains(r.Entity)))
            {
                var old = record.Entity;
                // The revived entity takes over the old memento container, so the memento Undo
                // below works on the old one's data.
                var revived = CreateEntity(record.Tile, old.Type, old.Variation, entityProperties[old]);
                var oldMemento = old as IMemento;
                var newMemento = revived as IMemento;
                if (oldMemento != null && newMemento != null)
                    newMemento.MementoContainerInstance = oldMemento.MementoContainerInstance;
            }

            // On each floor, tile mementos undo before entity mementos, and the revived entities
            // are among the latter.
            foreach (var floor in floors.Values)
            {
                foreach (var tile in floor.BoardTiles.Cast<TileBase>().Where(t => t != null).ToList())
                {
                    var memento = tile as IMemento;
                    if (memento != null)
                        memento.Undo(turn);
                }
                foreach (var memento in Entities(floor).OfType<IMemento>())
                    memento.Undo(turn);
            }
            undoing = false;

            // Effects are relaid only once every floor is restored, so no effector works on a
            // half-undone board.
            foreach (var floor in floors.Values)
                UpdateEffects(floor);
        }
    }
}
