/*
 * Plays the stage files through GameManager, BoardManager and ObjectivesManager, with two nested
 * classes that answer the board's events the way the view would. Start loads a stage file and can
 * edit floor 0 first. It validates the stage, wires the managers, and records objective events in
 * fields before the board is loaded and the game started. Swipe moves the pointer through Input
 * across frames, and each Frame runs the engine loop and then GameManager.UpdateGame. Walker turns
 * each move, jump or teleport event into synchronous tile-by-tile calls, and undo data is handed
 * back at once. So after Swipe or Undo returns, positions, objectives and results can be asserted
 * directly.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Pelvazo.Game.Data;
using Pelvazo.Game.Logic;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Entities.Characters;
using Pelvazo.Game.Logic.Board.Entities.Collectables;
using Pelvazo.Game.Logic.Board.Entities.Enemies;
using Pelvazo.Game.Logic.Board.Entities.Items;
using Pelvazo.Game.Logic.Board.Tiles;
using Pelvazo.Game.Logic.Controllers.AI;
using Pelvazo.Game.Logic.Controllers.Player;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Objectives;
using Pelvazo.Game.Logic.Objectives.Objective;
using Pelvazo.Game.Logic.Objectives.Results;
using UnityEngine;
using Xunit;

/// <summary>
/// The puzzle rules on the stage files, through GameManager and BoardManager as GameView joins
/// them. The board view's part (walking each move tile by tile, then Stop; destroying what is
/// collected or broken; finishing undo, jumps and teleports) is played by BoardViewStandIn.
/// </summary>
public class PuzzleRulesTests : GameWorld
{
	/// <summary>
	/// Set by each Start call. A second Start in the same test replaces them.
	/// </summary>
	GameManager game;
	BoardManager board;
	/// <summary>
	/// Only the handlers in Start write these, so a test that starts twice must clear them itself.
	/// </summary>
	ObjectivesEventArgs failed, completed;
	/// <summary>
	/// Kept from ObjectiveAdded so a test can make another objective depend on it.
	/// </summary>
	IObjective keys;

	public PuzzleRulesTests() : base(false) { }

	/// <summary>The stage file as GameView reads it: bundle assets/game/data, text asset puzzle_N.</summary>
	static GameBoard LoadStage(int level, [CallerFilePath] string here = null)
	{
		// CallerFilePath gives this source file's path. Two levels up from its folder, the stage
		// JSON is read from src/AssetBundles, so the source tree must be present when the tests
		// run.
		var file = Path.Combine(Path.GetDirectoryName(here), "..", "..", "src", "AssetBundles", "assets", "game", "data", "puzzle_" + level + ".json");
		return JsonUtility.FromJson<GameBoard>(File.ReadAllText(file));
	}

	/// <summary>GameView.Load, the character choice and StartGame; edit changes the stage first.</summary>
	void Start(int level, EntityType character = EntityType.Risa, int moves = 20, System.Action<GameFloor> edit = null)
	{
		var stage = LoadStage(level);
		// The edit runs before CheckValidity, so edited stages are checked like the shipped ones.
		if (edit != null) edit(stage.floors[0]);
		stage.CheckValidity(1);
		game = new GameManager();
		game.AI = new AIManager();
		game.Player = new PlayerController();
		board = new BoardManager();
		game.Board = board;
		new BoardViewStandIn(board);
		// The objective handlers are attached before SetupRules and LoadBoard, so objectives added
		// by either are caught.
		var objectives = new ObjectivesManager();
		objectives.ObjectivesFailed += (s, e) => failed = e;
		objectives.ObjectivesCompleted += (s, e) => completed = e;
		objectives.ObjectiveAdded += (s, e) =>
		{
			if (e.Objective is MoveCounter) game.MoveCnt = (MoveCounter)e.Objective;
			if (e.Objective is StarsCollected) game.StarCollect = (StarsCollected)e.Objective;
			if (e.Objective is KeysCollected) keys = e.Objective;
		};
		game.SetupRules(objectives, moves, 1, EntityType.Risa);
		board.LoadBoard(stage);
		// Preview, then select, then start, in the order GameView's character choice uses.
		game.previewCharacter(character);
		game.selectedCharacter();
		game.StartGame();
		// Without this the player controller ignores the pointer and swipes do nothing.
		game.Player.IsAcceptingInput = true;
	}

	void Frame()
	{
		// The engine frame comes first so the game update reads the pointer state set for this
		// frame.
		EngineLoop.RunFrame();
		game.UpdateGame();
	}

	/// <summary>A 100-pixel drag, then frames until the turn (and the enemies' turn) is over.</summary>
	void Swipe(Direction direction)
	{
		var from = new Vector2(500, 500);
		Input.SetPointer(from, true);
		Frame();
		// The drag is 100 pixels along the direction's modifiers. For example, Right from (500,
		// 500) ends at (600, 500).
		Input.SetPointer(new Vector2(from.x + direction.GetXModifier() * 100, from.y + direction.GetYModifier() * 100), true);
		Frame();
		Input.SetPointer(from, false);
		// At least two frames run so the release is handled even if no move starts. After that,
		// frames continue while the player moves, up to 60.
		for (int i = 0; i < 60 && (game.isPlayerMoving || i < 2); i++)
			Frame();
	}

	CharacterBase Hero { get { return game.characterEntity; } }
	/// <summary>
	/// Floor 1 is the stage's only floor here. A destroyed tile reads as null, as the
	/// breakable-floor test checks.
	/// </summary>
	TileBase At(int x, int y) { return board.GetFloor(1).Get(x, y); }
	/// <summary>
	/// Comparing tuples puts both coordinates in the failure message.
	/// </summary>
	void AssertAt(EntityBase entity, int x, int y) { Assert.Equal((x, y), (entity.Tile.X, entity.Tile.Y)); }

	/// <summary>A piece for a stage edit; properties as key, value, key, value...</summary>
	static GameEntity Piece(int x, int y, EntityType type, params string[] properties)
	{
		var list = new List<GameProperty>();
		// Properties are read in pairs, so a trailing key without a value makes properties[i + 1]
		// run past the end and throw.
		for (int i = 0; i < properties.Length; i += 2)
			list.Add(new GameProperty(properties[i], properties[i + 1]));
		return new GameEntity { x = x, y = y, type = type, properties = list, variation = "" };
	}

	/// <summary>
	/// Single throws unless the stage has exactly one tile at (x, y).
	/// </summary>
	static void SetTile(GameFloor floor, int x, int y, TileType type) { floor.tiles.Single(t => t.x == x && t.y == y).type = type; }

	[Fact]
	public void LoadingAStagePutsTheChosenCharacterOnTheStart()
	{
		Start(1, EntityType.Pierrot);
		Assert.IsType<Pierrot>(Hero);
		AssertAt(Hero, 0, 0);
		Assert.True(board.IsCharacterSelected);
		Assert.Equal("Pierrot", ((Treasure)At(0, 3).Entities.Single()).InitGameProperties["characterType"]);
		Assert.True(Hero.NeedCutin());
		Assert.Equal(GameState.Running, game.State);
	}

	[Fact]
	public void SlidesStopAtEdgesBlocksStonesAndWalls()
	{
		Start(1);
		Swipe(Direction.Up);
		AssertAt(Hero, 0, 2);                       // before the chest, which breaks and drops a star
		Assert.IsType<Star>(At(0, 3).Entities.Single());
		Swipe(Direction.Right);
		AssertAt(Hero, 1, 2);                       // on the stone
		Swipe(Direction.Right);
		AssertAt(Hero, 2, 2);                       // before the wall
		Swipe(Direction.Down);
		AssertAt(Hero, 2, 0);                       // at the edge
		Assert.Equal(4, game.MoveCnt.CurrentMoves);
	}

	[Fact]
	public void CollectingTheKeyAndReachingTheGoalWins()
	{
		Start(1);
		Swipe(Direction.Right);                     // picks up the key on the way
		Swipe(Direction.Up);                        // breaks the block, which drops a mini star
		AssertAt(Hero, 4, 2);
		Swipe(Direction.Up);
		Swipe(Direction.Left);                      // through the goal
		Assert.NotNull(completed);
		Assert.Equal(1, completed.GetObjectiveByName("keys").Data["Collected"]);
		Assert.True(completed.GetObjectiveByName("goal").Completed);
		Assert.Null(failed);
	}

	[Fact]
	public void UndoRestoresPositionsItemsAndEntities()
	{
		Start(1);
		Assert.False(game.IsItEnbaleToUndo());
		Swipe(Direction.Right);
		Swipe(Direction.Up);
		Assert.Empty(At(2, 0).Entities);
		Assert.IsType<MiniStar>(At(4, 3).Entities.Single());
		Assert.True(game.IsItEnbaleToUndo());

		game.Undo();
		AssertAt(Hero, 4, 0);
		var block = (Block)At(4, 3).Entities.Single();
		Assert.Equal(1, block.HP);
		game.Undo();
		AssertAt(Hero, 0, 0);
		Assert.IsType<Key>(At(2, 0).Entities.Single());
		Assert.Equal(0, game.MoveCnt.CurrentMoves);
		Assert.False(Hero.IsMemento);

		Swipe(Direction.Right);                     // the revived key counts again
		Swipe(Direction.Up);
		Swipe(Direction.Up);
		Swipe(Direction.Left);
		Assert.NotNull(completed);
	}

	[Fact]
	public void AnEmptySlideTakesNoMove()
	{
		Start(1);
		Swipe(Direction.Left);
		Swipe(Direction.Down);
		Assert.Equal(0, game.MoveCnt.CurrentMoves);
		Assert.False(game.isPlayerMoving);
		AssertAt(Hero, 0, 0);
	}

	[Fact]
	public void RunningOutOfMovesLosesUntilMovesAreAdded()
	{
		// With one move, the first swipe uses it up and fails the stage. End, AddMoves(5) and
		// AddMove then resume the game with 1 − 1 + 5 = 5 moves left.
		Start(1, moves: 1);
		Swipe(Direction.Right);
		Assert.Equal(ResultType.NoMoreMove, failed.Type);
		game.End();
		game.MoveCnt.AddMoves(5);
		game.AddMove();
		Assert.Equal(GameState.Running, game.State);
		Assert.Equal(5, game.MoveCnt.LeftCount);
		Swipe(Direction.Up);
		AssertAt(Hero, 4, 2);
	}

	[Fact]
	public void AnArrowSendsTheCharacterIntoAPitfall()
	{
		Start(2);
		Assert.True(At(0, 0).isStart);
		Swipe(Direction.Right);
		Assert.Equal(ResultType.DiedFromPitfall, failed.Type);
		Assert.Equal(2, Hero.Tile.X);
		Assert.Equal(2, Hero.Tile.Y);
	}

	[Fact]
	public void NoaJumpsOverThePitfall()
	{
		Start(2, EntityType.Noa);
		Assert.True(Hero.NeedCutin());
		Swipe(Direction.Right);
		Assert.Null(failed);
		AssertAt(Hero, 2, 3);
	}

	[Fact]
	public void ASpringJumpsAndTheBreakableFloorCrumbles()
	{
		Start(2);
		Swipe(Direction.Up);
		AssertAt(Hero, 0, 4);
		Assert.Null(At(0, 1));
		game.Undo();
		AssertAt(Hero, 0, 0);
		Assert.Equal(1, ((Breakable)At(0, 1)).HP);
	}

	[Fact]
	public void TunnelsSwitchesWallsAndWarps()
	{
		Start(3);
		Swipe(Direction.Up);
		AssertAt(Hero, 0, 1);                       // the tunnel above runs left-right
		Swipe(Direction.Right);
		AssertAt(Hero, 3, 1);                       // through the moving tunnel onto the switch
		Assert.Equal(Direction.Down, ((MovingTunnel)At(1, 1)).Orientation);
		Assert.True(((Wall)At(4, 1)).Passable);
		Swipe(Direction.Right);
		AssertAt(Hero, 5, 1);                       // through the opened wall
		Swipe(Direction.Up);
		AssertAt(Hero, 2, 3);                       // warped

		game.Undo();
		game.Undo();
		game.Undo();
		Assert.False(((Wall)At(4, 1)).Passable);
		Assert.Equal(Direction.Right, ((MovingTunnel)At(1, 1)).Orientation);
		AssertAt(Hero, 0, 1);
	}

	[Fact]
	public void RunningIntoLuggagePushesIt()
	{
		Start(3);
		Swipe(Direction.Right);
		AssertAt(Hero, 1, 0);
		AssertAt(At(5, 0).Entities.Single(), 5, 0);
		game.Undo();
		Assert.IsType<Pelvazo.Game.Logic.Board.Entities.Effectors.Luggage>(At(2, 0).Entities.Single());
	}

	[Fact]
	public void AThiefStealsAStarAndTheSoldierTakesItsTurn()
	{
		Start(4);
		var soldier = (Soldier)At(5, 1).Entities.Single();
		Swipe(Direction.Up);
		AssertAt(Hero, 0, 3);
		Assert.Equal(0, game.StarCollect.Data.Data["Collected"]);
		Assert.True(((Star)At(0, 2).Entities.Single()).isFromStole);
		AssertAt(soldier, 0, 1);                    // slid left along its pattern
		Assert.Equal(1, game.MoveCnt.CurrentMoves);

		game.Undo();
		AssertAt(Hero, 0, 0);
		AssertAt(soldier, 5, 1);
		Assert.Empty(At(0, 2).Entities);
		Assert.IsType<Star>(At(0, 1).Entities.Single());
	}

	[Fact]
	public void PassingTheWizardsLineKills()
	{
		Start(4);
		Swipe(Direction.Up);
		Swipe(Direction.Right);
		Assert.Equal(ResultType.DiedFromWizard, failed.Type);
	}

	[Fact]
	public void AMagnetPullsInAllButDaniel()
	{
		Start(4);
		Swipe(Direction.Right);
		Assert.Equal(ResultType.DiedFromMagnet, failed.Type);

		// The second game needs a fresh engine world. Failed is cleared because the handler only
		// ever sets it.
		EngineLoop.Reset();
		failed = null;
		Start(4, EntityType.Daniel);
		Swipe(Direction.Right);
		Assert.Null(failed);
		AssertAt(Hero, 2, 0);
	}

	[Fact]
	public void CollectingMoreThanTheTargetStillCompletes()
	{
		Start(1, edit: f => f.entities.Add(Piece(3, 0, EntityType.Key)));
		Swipe(Direction.Right);                     // two keys where one is asked
		Swipe(Direction.Up);
		Swipe(Direction.Up);
		Swipe(Direction.Left);
		Assert.NotNull(completed);

		// Completed is not cleared here, so the second part checks StarCollect itself.
		EngineLoop.Reset();
		Start(1, edit: f =>
		{
			f.entities.Single(e => e.type == EntityType.Key).x = 4;
			f.entities.Add(Piece(1, 0, EntityType.Star));
			f.entities.Add(Piece(3, 0, EntityType.Star));
		});
		// Stars now wait on keys. The slide takes both stars before the key, and StarCollect still
		// counts 2 and completes once the key is taken.
		game.StarCollect.AddDependentObjective(keys);
		Swipe(Direction.Right);                     // both stars, then the key they wait on
		Assert.Equal(2, game.StarCollect.Data.Data["Collected"]);
		Assert.True(game.StarCollect.Complete);
	}

	[Fact]
	public void TheEnemiesTurnEndsOnceWhenAMoveDestroysEnemies()
	{
		Start(1, edit: f =>
		{
			f.entities.Add(Piece(0, 4, EntityType.Magnet));
			SetTile(f, 1, 4, TileType.Wall);        // shuts the magnet's row
			SetTile(f, 3, 1, TileType.Switch);
			f.entities.Add(Piece(1, 3, EntityType.Soldier, "pattern", "Down"));
			f.entities.Add(Piece(3, 4, EntityType.Soldier, "pattern", "Down"));
			f.entities.Add(Piece(4, 1, EntityType.Soldier, "pattern", "Left"));
		});
		var walker = (Soldier)At(1, 3).Entities.Single();
		Swipe(Direction.Right);                     // the last soldier, first to move, opens the wall: the magnet takes it and another
		// Frames after Swipe returns let the enemies' turn and the magnet's pulls play out.
		for (int i = 0; i < 30; i++)
			Frame();
		Assert.Empty(At(0, 1).Entities);
		Assert.Empty(At(3, 4).Entities);
		AssertAt(walker, 1, 2);                     // on the stone
		// Two of the three soldiers are destroyed, so one AI controller is left.
		Assert.Single(game.AI.Controllers);
		Assert.Equal(1, game.MoveCnt.CurrentMoves);
	}

	[Fact]
	public void ASwipeMadeDuringAMoveIsPlayedOnce()
	{
		Start(1, edit: f => { SetTile(f, 1, 0, TileType.Spring); SetTile(f, 3, 2, TileType.Stone); });
		var from = new Vector2(500, 500);
		Input.SetPointer(from, true);
		Frame();
		Input.SetPointer(new Vector2(600, 500), true);  // right: the spring throws her to (3, 0)
		Frame();
		Input.SetPointer(from, false);
		Frame();
		Swipe(Direction.Up);                        // made while she lands: kept, then played
		for (int i = 0; i < 30; i++)
			Frame();
		AssertAt(Hero, 3, 2);                       // on the stone
		Assert.Equal(2, game.MoveCnt.CurrentMoves);
	}

	[Fact]
	public void AControllerMovedToAnotherPieceKeepsItsEvents()
	{
		Start(1);
		var first = Hero;
		var props = new GameProperties(new List<GameProperty> { new GameProperty("ingame", "true") });
		// A second Risa marked "ingame" is created before the first is destroyed. Swipes must
		// still move the hero and count moves.
		board.CreateEntity(At(0, 1), EntityType.Risa, string.Empty, props);
		first.Destroy();
		Swipe(Direction.Right);
		AssertAt(Hero, 4, 1);
		Assert.Equal(1, game.MoveCnt.CurrentMoves);
	}

	[Fact]
	public void AStageWithoutGoalOrTileIsRefused()
	{
		var stage = LoadStage(1);
		stage.floors[0].tiles.RemoveAll(t => t.type == TileType.Goal);
		// Validation rejects a stage without a goal tile with exactly this message.
		Assert.Equal("No Goal Tile defined.", Assert.Throws<GameDataException>(() => stage.CheckValidity(1)).Message);

		stage = LoadStage(1);
		stage.floors[0].tiles.RemoveAll(t => t.x == 2 && t.y == 0);
		// Removing tile (2, 0) leaves a hole in the floor, and LoadBoard throws for it.
		Assert.Throws<GameDataException>(() => new BoardManager().LoadBoard(stage));
	}

	/// <summary>
	/// What the board view does to the logic: walks each move (as WalkTween, JumpTween and
	/// TeleportTween do), stops a paused mover, destroys what is collected, broken or killed, and
	/// finishes each undo.
	/// </summary>
	class BoardViewStandIn
	{
		/// <summary>
		/// Wires each entity as the board creates it. Breakable tiles are destroyed by the first
		/// interaction that leaves their HP below 1.
		/// </summary>
		public BoardViewStandIn(BoardManager board)
		{
			board.OnEntityCreated += (s, e) => Wire(e.Entity);
			board.OnTileCreated += (s, e) =>
			{
				var tile = e.Tile as Breakable;
				if (tile != null)
					tile.Interacted += (s2, e2) => { if (tile.HP < 1) tile.Destroy(); };
			};
		}

		static void Wire(EntityBase entity)
		{
			var collectable = entity as ICollectable;
			if (collectable != null)
				collectable.Collected += (s, e) => entity.Destroy();
			var damageable = entity as IDamageable;
			if (entity is DestructableBase)
				damageable.Damaged += (s, e) => { if (((DestructableBase)entity).HP <= 0) entity.Destroy(); };
			if (entity is EnemyBase)
				damageable.Damaged += (s, e) => { if (((EnemyBase)entity).HP <= 0) { damageable.Kill(); entity.Destroy(); } };
			var memento = entity as IMemento;
			if (memento != null)
				memento.Memento += (s, e) => memento.UndoFinished(e.MementoData);
			if (entity is IMovable)
				new Walker((MovableEntity)entity);
		}
	}

	class Walker
	{
		readonly MovableEntity mover;
		/// <summary>
		/// Replaced by each Moved event and cleared by a pause, jump or teleport, which end the
		/// rest of the walk.
		/// </summary>
		Queue<TileBase> steps = new Queue<TileBase>();
		TileBase hop;
		/// <summary>
		/// Busy stops a move, jump or teleport raised from inside Pump from starting a second loop.
		/// The running loop picks up the new steps or hop instead.
		/// </summary>
		bool jump, busy;

		public Walker(MovableEntity mover)
		{
			this.mover = mover;
			var movable = (IMovable)mover;
			// A new walk replaces any steps left from the previous one.
			movable.Moved += (s, e) => { steps = new Queue<TileBase>(e.Moves); Pump(); };
			// A paused mover drops its remaining steps and is stopped, as the view does.
			movable.Paused += (s, e) => { steps.Clear(); movable.Stop(); };
			var jumpable = mover as IJumpable;
			if (jumpable != null)
				jumpable.Jumping += (s, e) => { steps.Clear(); hop = e.Tile; jump = true; Pump(); };
			var teleportable = mover as ITeleportable;
			if (teleportable != null)
				teleportable.Teleporting += (s, e) => { steps.Clear(); hop = e.Tile; jump = false; Pump(); };
		}

		void Pump()
		{
			if (busy)
				return;
			busy = true;
			var changer = (IChangeTile)mover;
			while (true)
			{
				// A pending hop is handled before any step. It is cleared before the calls, so a
				// hop raised during them is caught on the next pass.
				if (hop != null)
				{
					TileBase from = mover.Tile, to = hop;
					bool isJump = jump;
					hop = null;
					changer.StartChangeTile(from, to);
					changer.ChangeTile(from, to);
					// A jump calls JumpFinish before FinishChangeTile. A teleport calls
					// TeleportFinish after it.
					if (isJump) ((IJumpable)mover).JumpFinish();
					changer.FinishChangeTile(from, to);
					if (!isJump) ((ITeleportable)mover).TeleportFinish();
					// After landing, the loop continues a walk the landing may have queued.
					continue;
				}
				// The loop ends when no steps are left or the mover has stopped, for example after
				// a pause.
				if (steps.Count == 0 || !mover.IsMoving)
					break;
				// The following tile is peeked, and is null on the last step.
				TileBase previous = mover.Tile, tile = steps.Dequeue(), next = steps.Count > 0 ? steps.Peek() : null;
				changer.StartChangeTile(previous, tile, next);
				// After each phase, a raised hop or a stopped mover cuts the step short. Continue
				// then goes to the hop branch or ends the loop.
				if (hop != null || !mover.IsMoving) continue;
				changer.ChangeTile(previous, tile, next);
				if (hop != null || !mover.IsMoving) continue;
				changer.FinishChangeTile(previous, tile, next);
				// Stop is called only after the last step, when no hop is pending.
				if (steps.Count == 0 && hop == null)
					((IMovable)mover).Stop();
			}
			// Only the outermost call resets the flag, so a later event can start the walk again.
			busy = false;
		}
	}
}
