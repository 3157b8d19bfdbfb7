/*
 * Builds the scene view of a board by listening to a BoardManager. Each tile, entity or effect it
 * creates gets a prefab instance, placed on a grid from its tile coordinates and added to the
 * FloorUi of its floor. Floor views are created lazily on the first tile or entity of a floor, so
 * an effect can only appear on a floor that already has one. Audio requests from each created view
 * are played through the AudioManager, and entity views also receive the manager's skill-start and
 * game-start notices relayed through this class. The BoardManager must be assigned before the
 * board creates anything, or those creations are missed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SolnoTec;
using Pelvazo.Game.Logic;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Effects;
using Pelvazo.Game.Logic.Board.Floors;
using Pelvazo.Game.Ui.Audio;
using Pelvazo.Game.Ui.Effect;
using Pelvazo.Game.Ui.Tile;
using Pelvazo.Game.Ui.Tile.Tiles;
using DG.Tweening;

namespace Pelvazo.Game.Ui
{
    public class BoardUi : MonoBehaviour
	{
        /// <summary>
        /// Unity layer indices given to created prefabs; effects use the tile layer too.
        /// </summary>
        private const int TILELAYER = 8;
        private const int ENTITYLAYER = 9;
        /// <summary>
        /// Size in pixels of one grid cell. A cell's position is its coordinate times (size plus
        /// separation), so tile (2,3) with no separation sits at (308, 447).
        /// </summary>
        public const int TILEWIDTH = 154;
        public const int TILEHEIGHT = 149;
		
		#region Variables

		[Tooltip("Floor prefab that contains the base floor ui and structured layers")]
		public FloorUi floorPrefab;

		[Tooltip("Factory that holds all the tile prefabs for the game")]
		public TilePrefabFactory tilePrefabs;

		[Tooltip("Factory that holds all the entity prefabs for the game")]
		public Entity.EntityPrefabFactory entityPrefabs;

		[Tooltip("Factory that holds all the effect prefabs for the game")]
		public EffectPrefabFactory effectPrefabs;

		[Tooltip("Factory that holds all the audio clips for the game")]
		public AudioFactory audioClips;

        private BoardManager manager;
		
		/**
		 * Holds all the reference to the Floor prefab link to a given floor in the board logic 
		 */
		private Dictionary<Floor, FloorUi> floors;

		/**
		 * Separation between each tile in pixels 
		 */
		private int separationBetweenTiles;

		private event EventHandler SkillStarted;
		private event EventHandler GameStarted;

		#endregion
		
		#region Init

		private void Awake ()
		{
			floors = new Dictionary<Floor, FloorUi>();
            transform.localPosition = new Vector3(-460, -1000.0f, 0.0f);
		}

		public BoardManager BoardManager {
			set {
				// Unsubscribes from the previous manager first, so swapping boards never leaves
				// the old one driving this view or runs a handler twice.
				if (this.manager != null) {
					this.manager.OnTileCreated -= Create;
					this.manager.OnEntityCreated -= Create;
					this.manager.OnEffectCreated -= Create;
					this.manager.SkillStart -= SkillStateStart;
					this.manager.GameStart -= GameStateStart;
				}
				this.manager = value;
				this.manager.OnTileCreated += Create;
				this.manager.OnEntityCreated += Create;
				this.manager.OnEffectCreated += Create;
				this.manager.SkillStart += SkillStateStart;
				this.manager.GameStart += GameStateStart;
			}
			get {
				return this.manager;
			}
		}

		/**
		 * The tiles are in reference to their Floor
		 */
		private void Create (Floor floor)
		{
			FloorUi floorUi = Instantiate(floorPrefab);
			// SetParent with worldPositionStays false keeps the prefab's local layout under the
			// board. floors.Add throws on a floor already mapped, so callers check ContainsKey
			// first.
			floorUi.transform.SetParent(transform, false);
			floorUi.Init(floor);
			floors.Add(floor, floorUi);
		}

		private void Create (object sender, TileCreatedArgs e)
		{
			// The first tile of an unseen floor creates its FloorUi.
			if (!floors.ContainsKey(e.Floor)) {
				Create(e.Floor);
			}
			FloorUi floorUi = floors[e.Floor];
            GameObject prefab = tilePrefabs.CreateTilePrefab(e.Tile.Type, e.Tile.Variation);
			prefab.name = "Tile_" + e.Tile.X + "_" + e.Tile.Y;
			prefab.layer = TILELAYER;
            TileUi tile = prefab.GetComponent<TileUi>();
			tile.Tile = e.Tile;
			tile.SetLayer();
            prefab.transform.localPosition = new Vector3((e.Tile.X * (TILEWIDTH + separationBetweenTiles)), (e.Tile.Y * (TILEHEIGHT + separationBetweenTiles)), 0);
			RegisterInterfaces(tile);
			// Unsubscribing on destruction stops the board from calling into a destroyed tile; dropping
			// it from the floor lets an undo add the view of the tile brought back.
			tile.Destroyed += (object sender2, EventArgs arg) => {
				DeregisterInterfaces(tile);
				floorUi.Remove(tile);
			};
			floorUi.Add(tile);
		}

		private void Create (object sender, BoardEntityCreatedArgs e)
		{
			if (!floors.ContainsKey(e.Floor)) {
				Create(e.Floor);
			}
			FloorUi floorUi = floors[e.Floor];
            Logic.Board.Entities.EntityType entityType = e.Entity.Type;
            // With the Risa character chosen, plain blocks use the RisaBlock prefab instead; every
            // other entity keeps its own type.
            if (GameManager.CharacterEntityType == Logic.Board.Entities.EntityType.Risa && entityType == Logic.Board.Entities.EntityType.Block)
            {
                entityType = Logic.Board.Entities.EntityType.RisaBlock;
            }
            GameObject prefab = entityPrefabs.CreateEntityPrefab(entityType, e.Entity.Variation);
			prefab.layer = ENTITYLAYER;

            Entity.Entities.EntityUi entity = prefab.GetComponent<Entity.Entities.EntityUi>();
			entity.Entity = e.Entity;
			entity.SetLayer();
            // Entities sit at their tile's grid position, using the same cell size as tiles.
            prefab.transform.localPosition = new Vector3((e.Entity.Tile.X * (TILEWIDTH + separationBetweenTiles)), (e.Entity.Tile.Y * (TILEHEIGHT + separationBetweenTiles)), 0);
			RegisterInterfaces(entity);
			entity.Destroyed += (object sender2, EventArgs arg) => {
				DeregisterInterfaces(entity);
			};
			floorUi.Add(entity);
		}

		private void Create (object sender, EffectCreatedArgs args)
		{
            // No floor is created here. The tile's floor must already have a view from a tile or
            // entity event, or this lookup throws KeyNotFoundException.
            FloorUi floorUi = floors[args.Tile.Floor];
			GameObject prefab = effectPrefabs.CreateEffectPrefab(args.Type, args.Variation);
			prefab.name = "Effect_"+args.Tile.X+"_"+args.Tile.Y;
			prefab.layer = TILELAYER;
			EffectUi ui = prefab.GetComponent<EffectUi>();
			ui.Effect = args.Effect;
			ui.SetLayer();
            prefab.transform.localPosition = new Vector3((args.Tile.X * (TILEWIDTH + separationBetweenTiles)), (args.Tile.Y * (TILEHEIGHT + separationBetweenTiles)), 0);
			RegisterInterfaces(ui);
			ui.Destroyed += (object sender2, EventArgs arg) => {
				DeregisterInterfaces(ui);
			};
			floorUi.Add(ui);
		}

		/**
		 * The CastSkill IO  calls those two methods to inform the BoardUi
		 * of the current game state in objects that needs those
		 * informations
		 */
		private void SkillStateStart (object sender, EventArgs args)
		{
			// The relay resends with this class as sender, and only entity views wired through
			// RegisterInterfaces are listening.
			if (this.SkillStarted != null) {
				this.SkillStarted (this, EventArgs.Empty);
			}
		}

		private void GameStateStart (object sender, EventArgs args)
		{
			if (this.GameStarted != null) {
				this.GameStarted (this, EventArgs.Empty);
			}
		}

		/**
		 * Register Audio
		 * Register CastSkill IO, game is started or skill is starting
		 */
		private void RegisterInterfaces (object entity)
		{
			// A view can match both checks: audio wiring applies to any IAudio, while only
			// EntityUi views get the skill and game notices.
			IAudio audio = entity as IAudio;
			if (audio != null) {
				audio.AudioPlayed += PlayAudio;
			}
			Entity.Entities.EntityUi entityUi = entity as Entity.Entities.EntityUi;
			if (entityUi != null) {
				this.SkillStarted += entityUi.SkillStarted;
				this.GameStarted += entityUi.GameStarted;
            }
		}

		private void DeregisterInterfaces (object entity)
		{
			// Mirrors RegisterInterfaces so that a destroyed view drops out of the audio and state
			// event lists.
			IAudio audio = entity as IAudio;
			if (audio != null) {
				audio.AudioPlayed -= PlayAudio;
			}
			Entity.Entities.EntityUi entityUi = entity as Entity.Entities.EntityUi;
			if (entityUi != null) {
				this.SkillStarted -= entityUi.SkillStarted;
				this.GameStarted -= entityUi.GameStarted;
			}
		}

		#endregion

		private void PlayAudio (object sender, AudioEventArgs e)
		{
			// A missing clip is logged and skipped rather than played.
			AudioClip audioClip = audioClips.CreateAudio(e.AudioId);
			if (audioClip == null) {
				Debug.LogWarning ("Impossible to play this audio " + e);
				return;
			}
			Debug.Log("Play Sound "+e);
			// Look with the AudioType to know if it's a background music or a audio effect
			if (e.Type == AudioStructType.SFX) {
				SingletonComponent<AudioManager>.Instance.PlaySFX(audioClip);
			} else {
				// Any type other than SFX is played as background music.
				SingletonComponent<AudioManager>.Instance.PlayBGM(null, audioClip);
			}
		}

		public void GameStateChange(GameState state)
		{
			// Pausing leaves the global DOTween time scale untouched. Every other state restores
			// it to 1, which is normal tween speed.
			switch (state) {
				case GameState.Paused :
					break;
				case GameState.Ending:
					DOTween.timeScale = 1.0f;
					break;
				default :
					DOTween.timeScale = 1.0f;
					break;
			}
		}
	}
}
