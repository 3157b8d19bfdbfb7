/*
 * Runs one level's play loop: it holds the current GameState, forwards each update to the player
 * controller and AI manager while Running, and links board, objective and spawner events together.
 * A board assigned through Board reports every new tile and entity back here. Start tiles spawn
 * the player character, blocks and treasures are tracked for character previews, soldiers go to
 * the AI, and spawners and effectors are hooked so their requests become board calls. Player and
 * Board must be set before SetupRules and before the board creates content, and StartGame then
 * wires the player-move, AI-action, next-turn cycle. Move and undo counts live in static fields
 * shared by all instances.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Pelvazo.Game.Data;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Floors;
using Pelvazo.Game.Logic.Board.Entities.Characters;
using Pelvazo.Game.Logic.Board.Entities.Items;
using Pelvazo.Game.Logic.Board.Entities.Enemies;
using Pelvazo.Game.Logic.Board.Effects;
using Pelvazo.Game.Logic.Objectives;
using Pelvazo.Game.Logic.Objectives.Objective;
using Pelvazo.Game.Logic.Objectives.ObjectiveTypes;
using Pelvazo.Game.Logic.Controllers;
using Pelvazo.Game.Logic.Controllers.Player;
using Pelvazo.Game.Logic.Controllers.AI;


namespace Pelvazo.Game.Logic
{
	/// <summary>Manage the entire loop of the Game</summary>
	public class GameManager
	{
		
		/// <summary>
		/// Mirrors MoveCounter.CurrentMoves. It is copied when MoveCnt is assigned and on each
		/// ObjectiveUpdate, and it is static so GameMoveCount can read it without an instance.
		/// </summary>
		static int moveCount;
		public event EventHandler OnBoardChange;
		public event EventHandler OnStateChange;
		
		public  static int GameMoveCount{
			get {
				return moveCount;
			}
		}
		
		/// <summary>
		/// Static; the constructor resets it to 0 and each Undo call adds one.
		/// </summary>
		static int undoCount;

		public static int UndoCount {
			get {
				return undoCount;
			}
		}

		/// <summary>
		/// Static; the constructor resets it to Risa, and previewCharacter overwrites it and
		/// mirrors it into the board context.
		/// </summary>
		static EntityType characterEntityType = EntityType.Risa;
		public static EntityType CharacterEntityType{
			get {
				return characterEntityType;
			}
		}
		/// <summary>
		/// StartGame writes this field directly, so that transition raises no OnStateChange; Pause,
		/// Resume, End and AddMove go through State and do raise it.
		/// </summary>
		GameState state;
		public GameState State{
			get{
				return state;
			}
			private set{
				state =value;
				if (OnStateChange != null)
					OnStateChange(this, EventArgs.Empty);
			}
		}

		BoardManager board;
		public BoardManager Board{
			get{
				return board;
			}
			set
			{
				// Null and the same board are ignored. The old board is unhooked first, so a
				// replaced board no longer calls into this manager.
				if(board == value || value == null)
					return;
				if(board != null)
				{
					board.OnEntityCreated -= BoardEntityCreated;
					board.OnTileCreated -= BoardTileCreated;
				}
				
				board = value;
				
				board.OnEntityCreated += BoardEntityCreated;
				board.OnTileCreated += BoardTileCreated;
				
				if (OnBoardChange != null)
					OnBoardChange(this, EventArgs.Empty);
			}
		}
		
		ObjectivesManager objectives;
		public ObjectivesManager Objectives{
			get{
				return objectives;
			}private set{
				// The incoming value must be non-null, because it is subscribed unconditionally;
				// the previous manager is unhooked first.
				if (objectives != null )
				{
					objectives.ObjectiveAdded -= ObjectiveAdded;
					objectives.ObjectiveRemoved -= ObjectiveRemoved;
				}

				objectives = value;

				objectives.ObjectiveAdded += ObjectiveAdded;
				objectives.ObjectiveRemoved += ObjectiveRemoved;
			}
		}
		
		/// <summary>
		/// Must be set before the board creates a character, because BoardEntityCreated calls
		/// SetEntity on it.
		/// </summary>
		PlayerController playercontroller;
		EntityType playerEntityType;
		//Player Input
		public PlayerController Player {
			get{
				return playercontroller;
			}
			set{
				playercontroller = value;
			}
		}

		AIManager aiManager;
		public AIManager AI {
			get {
				return aiManager;
			}
			set {
				aiManager = value;
			}
		}

		MoveCounter moveCounter;
		public MoveCounter MoveCnt{
			get {
				return moveCounter;
			}
			set {
				// The old counter is detached, and CurrentMoves is copied right away so
				// GameMoveCount is correct before the first update arrives; value must be
				// non-null.
				if (moveCounter != null && moveCounter != value)
					moveCounter.ObjectiveUpdate -= updateMoveCount;

				moveCounter = value;
				moveCount = moveCounter.CurrentMoves;
				moveCounter.ObjectiveUpdate += updateMoveCount;
			}
		}
		public StarsCollected StarCollect{get;set;}

        private void updateMoveCount(object sender, System.EventArgs e)
        {
			// Assumes the event always comes from a MoveCounter.
			var counter = sender as  MoveCounter;
			moveCount = counter.CurrentMoves;
        }

		public CharacterBase characterEntity {get;private set;}

		
		/// <summary>
		/// The first tile seen with Start type or isStart set; previewCharacter and
		/// selectedCharacter respawn the character here.
		/// </summary>
		TileBase startTile;

		/// <summary>
		/// Filled by BoardEntityCreated; previewCharacter rebuilds every block and resets every
		/// treasure from these lists.
		/// </summary>
		List<Block> blockList = new List<Block>();
		List<Treasure> treasureList = new List<Treasure>();

		/// <summary>
		/// Created in SetupRules; selectedCharacter writes their playerEntityType, so SetupRules
		/// must run first.
		/// </summary>
		StayAlive objectiveAlive;
		GoalReached objectiveGoal;

		// Create an an object.
		public GameManager () 
		{
			// Resets the shared statics for a new level; moveCount stays as it was until MoveCnt
			// is assigned.
			characterEntityType = EntityType.Risa;
			undoCount = 0;
		}



		public void UpdateGame ()
		{
			// Only Running does per-frame work; an enum value missing from this list throws.
			switch(state) {
			case GameState.Starting:
				break;
			case GameState.Running:
				playercontroller.Update();
				aiManager.Update();
				break;
			case GameState.ChangingLevel:
				break;
			case GameState.Paused:
				break;
			case GameState.Ending:
				break;
			default:
				throw new Exception("Game State Not Valid: " +state.ToString());
			}
		}

		public void StartSkill()
		{
			OnSkill();
		}
		

		public void StartGame ()
		{
			// Sets the field directly, then wires turn handlers in OnStart.
			state = GameState.Running;
			OnStart();
		}

		/// <summary>
		/// Makes selectedCharacter act only once per manager.
		/// </summary>
		bool selected = false;
		public void Pause()
		{
			State = GameState.Paused;
		}
		
		public void Resume()
		{
			// Leaves every state except Paused unchanged, so Ending cannot be resumed here.
			if (state != GameState.Paused)
				return;
			
			State = GameState.Running;
		}
		
		public void End()
		{
			State = GameState.Ending;
		}

		public void AddMove()
		{
			// Reopens an ended game into Running; it has no effect in any other state.
			if (state != GameState.Ending)
				return;
			
			State = GameState.Running;
		}


		public bool IsItEnbaleToUndo( )
		{
			// Undo is refused mid-move, during the AI's action, while the player is disabled or
			// not accepting input, or when no moves are counted (for example at level start, where
			// moveCount is 0).
			if ( isPlayerMoving    ||
			    aiManager.Enable   ||
			    !playercontroller.Enable ||
			    !playercontroller.IsAcceptingInput ||
			    moveCount == 0 )
				return false;
			return true;
		}
        public void Undo()
        {
			// Runs no check of its own; IsItEnbaleToUndo is the gate. The move counter is rolled
			// back before the board.
			undoCount ++;
			this.moveCounter.OnUndoMove();
            board.Undo();
        }

        /// <summary>
        /// Set true when a move is issued and cleared in nextTurn; it blocks undo in between.
        /// </summary>
        public bool isPlayerMoving;

        void BoardEntityCreated (object sender, BoardEntityCreatedArgs args)
		{

			Debug.Log("Entity Created: " + args.Entity);
			var entity = args.Entity as CharacterBase;
			if (entity != null) {
				this.characterEntity = entity;
				this.playercontroller.SetEntity(entity);
			}

			var block = args.Entity as Block;
			if(block != null)
			{
				blockList.Add(block);
			}

			var treasure = args.Entity as Treasure;
			if(treasure != null)
			{
				treasureList.Add(treasure);
			}

			var enemy = args.Entity as Soldier;
			if (enemy != null) {
				Debug.Log("Entity Created: addManager");
				this.aiManager.Add(args.Entity);
			}

			//Wire elements together
			var spawner = args.Entity as ISpawnEntities;
			if (spawner != null) {
				spawner.SpawnedEntity += EntitySpawned;
			}

			var tilespawner = args.Entity as ISpawnTiles;
			if(tilespawner != null){
                tilespawner.SpawnedTile += TileSpawned;
			}
			
			var effector = args.Entity as IEffector;
			if(effector != null){
				effector.Effected += EffectSpawned;
			}

		}
		
		void EntitySpawned (object sender, SpawnEntityEventArgs e)
		{
			// Requests at coordinates with no tile are logged and dropped; spawned entities get no
			// variation or properties.
			var tile = e.Floor.Get(e.X, e.Y);

			if (tile == null) {
				Debug.LogWarning("Can't spawned an entity here");
				return;
			}
			board.CreateEntity(tile, e.Type, string.Empty, null);
		}

		void TileSpawned (object sender, SpawnTileEventArgs e)
		{
            // Coordinates go straight to the board without a tile lookup.
            board.CreateTile(e.Floor,e.X, e.Y, e.Type, string.Empty, null);
		}

		void EffectSpawned (object sender, EffectedEventArgs args)
		{
			board.CreateEffect(args.Effector, args.Tile, args.Type, args.Variation,null);
		}

		void BoardTileCreated (object sender, TileCreatedArgs args)
		{
			// Every start tile spawns a character with ingame=true, but only the first is kept as
			// startTile. playerEntityType comes from SetupRules or selectedCharacter, so a start
			// tile created before either uses the enum's default value.
			if (args.Tile.Type == TileType.Start || args.Tile.isStart) {
				if (startTile == null)
					startTile = args.Tile;
				
				var characterProperties = new List<GameProperty>();
				characterProperties.Add(new GameProperty("ingame","true"));
				board.CreateEntity(args.Tile, this.playerEntityType, string.Empty, 
				                                new GameProperties(characterProperties));


			}
		}

		public void previewCharacter(EntityType type)
		{
			// Acts only when a character exists and the type differs. The new character reaches
			// characterEntity through BoardEntityCreated.
			if(characterEntity!=null && characterEntity.Type!=type){
				characterEntity.ForceDestroy();
				var characterProperties = new List<GameProperty>();
				characterProperties.Add(new GameProperty("ingame","true"));
				board.CreateEntity(startTile, type, string.Empty, 
				                                new GameProperties(characterProperties));
				characterEntityType = type;
				board.BoardContext["characterType"] = characterEntityType.ToString();

               // Block data is snapshotted and the list drained before recreating. Each recreated
               // block is appended to blockList by BoardEntityCreated, so recreating inside the
               // drain loop would never empty it. With 3 blocks, three snapshots are taken, the
               // list empties, then three new blocks refill it.
               List<TileBase> blockTile = new List<TileBase>();
               List<string> blockVariation = new List<string>();
               List<GameProperties> blockInitGameProperties = new List<GameProperties>();
               while (blockList.Count >0)
               {
                    var block = blockList[0];
                    blockTile.Add(block.Tile);
                    blockVariation.Add(block.Variation);
                    blockInitGameProperties.Add(block.InitGameProperties);
					blockList.RemoveAt(0);
                    block.ForceDestroy();
               }

               for (int i = 0; i < blockTile.Count; i++)
               {
                    board.CreateEntity(blockTile[i], EntityType.Block, blockVariation[i], blockInitGameProperties[i]);
               }

               foreach (var treasure in treasureList)
               {
					// Each treasure is reset with only the new character type as its property.
					var properties = new List<GameProperty>();
					properties.Add(new GameProperty("characterType",characterEntityType.ToString()));
                    treasure.ResetProperties(new GameProperties(properties));
               }


			}
		}
		
		public void selectedCharacter(GameProperties properties = null)
		{
			// Needs characterEntity non-null. It destroys the preview character and respawns the
			// same type at startTile as the fixed player type, updating both objectives and the
			// board flag.
			if (selected)
				return;
			selected = true;
			characterEntity.ForceDestroy();
			this.playerEntityType = characterEntity.Type;
			this.objectiveAlive.playerEntityType = characterEntity.Type;
			this.objectiveGoal.playerEntityType = characterEntity.Type;
			board.IsCharacterSelected = true;
			
			var characterProperties = new List<GameProperty>();
			characterProperties.Add(new GameProperty("ingame","true"));
			// hudFlag is copied only for Noa and only when the caller passed a noaHudFlag value.
			if(properties!=null && properties.ContainsKey("noaHudFlag") && characterEntity.Type==EntityType.Noa)
				characterProperties.Add(new GameProperty("hudFlag", properties["noaHudFlag"]));
            board.CreateEntity(startTile, this.playerEntityType, string.Empty, 
			                                new GameProperties(characterProperties));
		}

		public void SetupRules (ObjectivesManager objectives, int moveNumber, int keyNumber, EntityType characterType )
		{

			// Assigning Objectives first means each Add below raises ObjectiveAdded and hooks that
			// objective to the board's events.
			this.Objectives = objectives;

			//Add Given Objectives 
			objectiveAlive = ObjectivesFactory.CreateAliveObjective(characterType) as StayAlive;
			objectiveGoal = ObjectivesFactory.CreateDestinationObjective(characterType,TileType.Goal) as GoalReached;
			var objKey = ObjectivesFactory.CreateCollectObjective(EntityType.Key,keyNumber);
			var objMoves = ObjectivesFactory.CreateCounterObjective("move",aiManager, moveNumber);
			var objStar = ObjectivesFactory.CreateCollectObjective(EntityType.Star,1);
			var objMiniStar = ObjectivesFactory.CreateCollectObjective(EntityType.MiniStar,1);
			this.Objectives.Add(objectiveAlive);
			this.Objectives.Add(objKey);
			this.Objectives.Add(objStar);
			this.Objectives.Add(objMiniStar);
			// The goal objective is linked to the key objective before it is registered.
			objectiveGoal.AddDependentObjective(objKey);
			this.Objectives.Add(objectiveGoal);
			this.Objectives.Add(objMoves);


			playerEntityType = characterType;
			// Uses Add rather than the indexer that previewCharacter uses.
			board.BoardContext.Add("characterType", characterType.ToString());

		}


		void ObjectiveAdded(object sender, ObjectiveEventArgs e)
		{
			// An objective implementing several interfaces gets every matching subscription;
			// ObjectiveRemoved mirrors these lines exactly so removal undoes the same set.
			var collectObjective = e.Objective as IObjectiveCollect;
			var destinationObjective = e.Objective as IObjectiveDestination;
			var counterObjective = e.Objective as IObjectiveCounter;
			var aliveObjective = e.Objective as IObjectiveAlive;

			if (collectObjective != null)
				this.Board.OnEntityCreated += collectObjective.HandleBoardEntityCreated;
			if (destinationObjective != null)
			{  
				this.Board.OnTileCreated += destinationObjective.HandleBoardTileCreated;
				this.Board.OnEntityCreated += destinationObjective.HandleBoardEntityCreated;
			}

			if (counterObjective != null)
				this.Board.OnEntityCreated += counterObjective.HandleBoardEntityCreated;

			if(aliveObjective != null)
				this.Board.OnEntityCreated += aliveObjective.HandleBoardEntityCreated;
		}
		
		void ObjectiveRemoved(object sender, ObjectiveEventArgs e)
		{
			var collectObjective = e.Objective as IObjectiveCollect;
			var destinationObjective = e.Objective as IObjectiveDestination;
			var counterObjective = e.Objective as IObjectiveCounter;
			var aliveObjective = e.Objective as IObjectiveAlive;
			
			if (collectObjective != null)
				this.Board.OnEntityCreated -= collectObjective.HandleBoardEntityCreated;
			if (destinationObjective != null)
			{  
				this.Board.OnTileCreated -= destinationObjective.HandleBoardTileCreated;
				this.Board.OnEntityCreated -= destinationObjective.HandleBoardEntityCreated;
			}
			
			if (counterObjective != null)
				this.Board.OnEntityCreated -= counterObjective.HandleBoardEntityCreated;
			
			if(aliveObjective != null)
				this.Board.OnEntityCreated -= aliveObjective.HandleBoardEntityCreated;
		}
		
		void OnSkill()
		{
			board.SkillStarted();
		}
		
		void OnStart()
		{

			// The first turn belongs to the player: the player is enabled, the AI is disabled, and
			// the AI is given the current character. Effects are refreshed for floor 1.
			board.GameStarted();
			board.UpdateEffects(board.GetFloor(1));
			playercontroller.Enable = true;
			playercontroller.IsEnemyTurn = false;
			aiManager.Enable = false;
			aiManager.CharacterEntity = this.characterEntity;
			
			// Turn cycle: a move issued marks the player moving and starts a counted move; the
			// move finishing flags the enemy turn; the player's action finishing enables the AI;
			// the AI finishing calls nextTurn. These lambdas are anonymous, so they cannot be
			// unsubscribed.
			playercontroller.ActionFinished += (object sender, EventArgs e) => {
				Debug.Log("Turn: Player Finished");
				aiManager.Enable = true;
			};
			
			playercontroller.MoveIssued += ( object sender, ControllerMovedIssuedArgs e) =>{
				Debug.Log("move issued "+e.Movement);

				isPlayerMoving = true;
				moveCounter.OnStartedMove();
			};


			playercontroller.MoveFinished += ( object sender, EventArgs e) =>{
				Debug.Log("move finished");
				playercontroller.Enable = true;
				playercontroller.IsEnemyTurn = true;
			};

			aiManager.ActionFinished += ( object sender, EventArgs e) =>{
				Debug.Log("Turn: AI Finished");
				nextTurn();
			};
		}//end of onstart

		void nextTurn()
		{
			// The reset waits for the FrameTask to finish, then the AI is disabled, control
			// returns to the player, the moving flag is cleared and the counted move is closed.
			SolnoTec.FrameTask turn= new SolnoTec.FrameTask(1);
			turn.Finished += (bool manual) => {
				aiManager.Enable = false;
				playercontroller.IsEnemyTurn = false;
				isPlayerMoving = false;
				moveCounter.OnFinishedMove();

			};
			turn.Start();
		}
	}//end of class
}//end of namespace
