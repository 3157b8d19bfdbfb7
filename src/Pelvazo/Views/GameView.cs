/*
 * Runs one puzzle play session in Unity as a per-frame state machine. Start chooses the stage
 * arguments, then Update dispatches on the GameViewState field, setting Waiting before each
 * one-shot handler so it runs only once. Timers, popups, dialogs and objective events then write
 * the next state back into that field. Loading takes two asset passes (PreLoad, then
 * PreloadGameObjects), after which Load builds the GameManager, board, objectives, popups and HUD.
 * Play moves through tutorial, character selection, the ready animation, optional cut-ins and
 * Running, and ends in completion, game over, retry or a return to the map, each ending sending an
 * analytics result.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using SolnoTec;
using SolnoTec.AssetBundles.Client;
using SolnoTec.UI;

using Pelvazo.Common.Audio;
using Pelvazo.Common.Scene;
using Pelvazo.Common.Ui;
using Pelvazo.Game.Data;
using Pelvazo.Game.Logic;
using Pelvazo.Game.Logic.Board;
using Pelvazo.Game.Logic.Board.Entities;
using Pelvazo.Game.Logic.Board.Entities.Collectables;
using Pelvazo.Game.Logic.Board.Huds;
using Pelvazo.Game.Logic.Controllers;
using Pelvazo.Game.Logic.Controllers.AI;
using Pelvazo.Game.Logic.Controllers.Player;
using Pelvazo.Game.Logic.Interfaces;
using Pelvazo.Game.Logic.Objectives;
using Pelvazo.Game.Logic.Objectives.ObjectiveTypes;
using Pelvazo.Game.Logic.Objectives.Results;
using Pelvazo.Game.Ui;
using Pelvazo.Game.Ui.Hud;
using Pelvazo.Game.Ui.Tile;
using Pelvazo.Tutorial.Ui;
using Pelvazo.Version;
using Pelvazo.Popups;
using Pelvazo.Map.Ui;
using Pelvazo.Game.Ui.Entity;
using System;
using UnityEngine.UI;
using Messaging;

namespace Pelvazo.Views
{
    public class GameView : MonoBehaviour
    {
        /// <summary>
        /// Plain undo button, shown when the stage was opened with IsMemento set, or after an undo
        /// purchase succeeds in the buy-undo popup.
        /// </summary>
        [SerializeField]
        private GameObject undoBtn;
        /// <summary>
        /// Opens the buy-undo popup. It is shown when no free undos are left, and
        /// sendResultParameter reports PZHaveUndo as true whenever it is hidden.
        /// </summary>
        [SerializeField]
        private GameObject undoBuyBtn;
        /// <summary>
        /// Free-undo buttons by slot. Slot 0 is a fade-out flash shown when the free undos run out;
        /// slots 1 and 2 show exactly one or two remaining, and slot 3 shows more than two. Update
        /// and Load index slots 0 to 3, so the array needs at least four entries.
        /// </summary>
        [SerializeField]
        private GameObject[] undoFreeBtns;

        /// <summary>
        /// Remaining-moves display; its HudTurns component is set up in CreateHud and updated in
        /// GameObjectiveChanged.
        /// </summary>
        [Tooltip ("Temp: Move Counter")]
        public GameObject turns;
        /// <summary>
        /// Per-tile move counter, visible only in debuggable builds (see Start) and refreshed from
        /// the character's TileChangedCount.
        /// </summary>
        [Tooltip ("Temp: Tile Move Counter")]
        public GameObject tileMoveCounts;

        /// <summary>
        /// Touch hint for tutorial id 1. StartReady shows it and Running hides it once the player
        /// moves.
        /// </summary>
        [SerializeField]
        private GameObject touchTutorialGameObject;

        /// <summary>
        /// Fixed star and key slots in the header; their activeSelf is read back as the current
        /// star count by getCurrentStar and CollectedItem.
        /// </summary>
        [SerializeField]
        [Header ("Star & Key UI")]
        private GameObject firstStarGameObject;
        [SerializeField]
        private GameObject secondStarGameObject;
        [SerializeField]
        private GameObject thirdStarGameObject;
        [SerializeField]
        private GameObject keyGameObject;

        /// <summary>
        /// Fly-in key and star effects. While any is visible the undo buttons are disabled, and on
        /// arrival each one turns on its matching header slot (see CreateHud).
        /// </summary>
        [SerializeField]
        private HudKey hudKey;
        [SerializeField]
        private HudStar firstHudStar;
        [SerializeField]
        private HudStar secondHudStar;
        [SerializeField]
        private HudStar thirdHudStar;

        /// <summary>
        /// Prefabs loaded by PreLoad under the keys GamePause, GameOver, BuyUndo, NoMoreMove,
        /// GameComplete and Board. CreatePopups and Load look them up by key, so a failed asset
        /// there surfaces as a missing key.
        /// </summary>
        private Dictionary<string, GameObject> preloadedPrefabs;

        private PopupDefault pausePopup;
        private PopupDefault gameOverPopup;
        private PopupDefault gameCompletePopup;
        private PopupDefault gameNoMoreMovePopup;
        private PopupDefault gameBuyUndoPopup;

        private GameBoard gameBoard;
        private EntityPrefabFactory entityFactory;
        private TilePrefabFactory tileFactory;
        private HudPrefabFactory hudFactory;

        /// <summary>
        /// Single source of truth for the session flow; written by Update, timer callbacks, popup
        /// handlers and objective events.
        /// </summary>
        private GameViewState state;
        private GameManager game;
        private GameOpenArgs gameOpenArgs;
        /// <summary>
        /// Last objectives outcome, set by GameComplete(sender, args) or GameFail. It is null until
        /// one of them fires, which is why the result calls guard it.
        /// </summary>
        private ObjectivesEventArgs gameResultArgs;
        private Animator gameScreenAnimator;
        private HudCutIn cutin;
        /// <summary>
        /// Set when objectives complete and cleared when the GameComplete state runs. It lets a
        /// completion that arrives while paused be picked up later by Resume.
        /// </summary>
        private bool isThisGameCompleted;

        public GameViewState State { get { return state; } }
        private GamePlayingAnalytics gameAnalytics;
        public SolnoTec.AudioManager audioManager { get { return SingletonComponent<SolnoTec.AudioManager>.Instance; } }

        // Use this for initialization
        void Start()
        {
            // The initial PreLoading state makes the first Update call PreLoad.
            preloadedPrefabs = new Dictionary<string, GameObject>();
            // Set the Initial state
            state = GameViewState.PreLoading;

            // Set this to view that you come from a list view
            gameOpenArgs = SceneNavigator.OpenArgs as GameOpenArgs;

            // Without navigation arguments (the scene opened directly), default arguments and a
            // test board are used. Because gameBoard is then already set, PreLoad skips loading
            // the stage JSON.
            if (gameOpenArgs == null)
            {
                Debug.Log("No OpenArgs available, load a default map");
                gameOpenArgs = new GameOpenArgs(0, 0, EntityType.Risa, 50, 1, null, false, 3);
                gameBoard = GameTestData.GetTestBoard();
            }

            // In debuggable builds a debug click resumes play and broadcasts a cleared
            // PUZZLE_RESULT with the chosen star count, skipping play entirely; the tile move
            // counter is shown only in these builds.
            if(AppManager.IsDebuggable())
            {
                SingletonMonoBehaviour<PuzzleDebug>.Instance.OnClick =
                    (int star) =>
                    {
                        Resume();

                        GameResult result = new GameResult();
                        result.stageCleard = true;
                        result.starCount = star;
                        Messenger<GameResult, System.Action<bool>>.Broadcast("PUZZLE_RESULT", result,
                        (ret)=>
                        {
                        });
                    };
                tileMoveCounts.SetActive(true);
            }else
            {
                tileMoveCounts.SetActive(false);
            }

        }

        // Update is called once per frame
        void Update()
        {
            // game is null until Load runs, so the undo-button refresh only starts once a session
            // exists.
            if (this.game != null)
            {
                // Undo is allowed only when the game reports it possible and no key or star fly-in
                // is still animating. This keeps an undo from running while a HUD slot is about to
                // be switched on by an arrival callback.
                bool isActive = this.game.IsItEnbaleToUndo() && !(this.hudKey.Visible ||
                                this.firstHudStar.Visible || this.secondHudStar.Visible || this.thirdHudStar.Visible);
                this.undoBtn.GetComponent<Button>().interactable = isActive;
                this.undoFreeBtns[1].GetComponent<Button>().interactable = isActive;
                this.undoFreeBtns[2].GetComponent<Button>().interactable = isActive;
                this.undoFreeBtns[3].GetComponent<Button>().interactable = isActive;
            }

            // These states are waiting on a timer, callback or popup, so Update does nothing. Undo
            // and AddMoving are entered directly by Undo() and the no-more-moves popup, not
            // through the switch below.
            if (this.state == GameViewState.Waiting || this.state == GameViewState.RestartRequesting ||
                this.state == GameViewState.AddMoving || this.state == GameViewState.Undo)
            {
                return;
            }

            // Every case except Running first parks the state in Waiting, so its handler runs once
            // even if it completes over several frames. Running stays as it is and ticks the game
            // every frame. Any state not listed here or in the early return above throws.
            switch (this.state)
            {
            case GameViewState.PreLoading:
                this.state = GameViewState.Waiting;
                PreLoad();
                break;
            case GameViewState.Loading:
                this.state = GameViewState.Waiting;
                Load();
                break;
            case GameViewState.Tutorial:
                this.state = GameViewState.Waiting;
                StartTutorial();
                break;
            case GameViewState.CharacterSelect:
                this.state = GameViewState.Waiting;
                ShowCharacterSelect();
                break;
            case GameViewState.Ready:
                this.state = GameViewState.Waiting;
                StartReady();
                break;
            case GameViewState.CutIn:
                this.state = GameViewState.Waiting;
                StartCutIn();
                break;
            case GameViewState.CutInSkill:
                this.state = GameViewState.Waiting;
                StartCutInSkill();
                break;
            case GameViewState.Starting:
                this.state = GameViewState.Waiting;
                StartGame();
                break;
            case GameViewState.Resuming:
                this.state = GameViewState.Waiting;
                Resume();
                break;
            case GameViewState.Running:
                Running();
                break;
            case GameViewState.Paused:
                this.state = GameViewState.Waiting;
                Pause();
                break;
            case GameViewState.BuyUndo:
                this.state = GameViewState.Waiting;
                BuyUndoPopupShow();
                break;
            case GameViewState.GameOver:
                this.state = GameViewState.Waiting;
                GameOver();
                break;
            case GameViewState.GameRetry:
                this.state = GameViewState.Waiting;
                GameOverRetry();
                break;
            case GameViewState.GameComplete:
                this.state = GameViewState.Waiting;
                GameComplete();
                break;
            case GameViewState.Score:
                this.state = GameViewState.Waiting;
                GameScore();
                break;
            case GameViewState.Restarting:
                this.state = GameViewState.Waiting;
                RestartGame();
                break;
            case GameViewState.AddMove:
                this.state = GameViewState.Waiting;
                AddMove();
                break;
            case GameViewState.Finishing:
                this.state = GameViewState.Waiting;
                FinishGame();
                break;
            case GameViewState.FinishingGameOver:
                this.state = GameViewState.Waiting;
                FinishGame(false);
                break;
            case GameViewState.NoMoreMove:
                this.state = GameViewState.Waiting;
                NoMoreMove();
                break;
            default:
                throw new System.Exception("View State Not Valid: " + this.state.ToString());

            }
        }

        /// <summary>
        /// First loading pass: the stage JSON (only if no test board was set), the popup prefabs,
        /// the overlay animator and the board prefab with its factories. On completion it chains to
        /// PreloadGameObjects, which needs gameBoard and the factories from this pass.
        /// </summary>
        private void PreLoad()
        {
            var assetLoader = SingletonComponent<AssetLoader>.Instance;
            assetLoader.Initialize(VersionNumber.Version);

            if (this.gameBoard == null)
            {
                // Stage data is named by level; for example Level 12 loads the TextAsset puzzle_12
                // and validates it against the key from the open arguments.
                var name = "puzzle_" + gameOpenArgs.Level;
                assetLoader.AddAsset<TextAsset>("assets/game/data", name, true, (json) =>
                {
                    gameBoard = JsonUtility.FromJson<global::Pelvazo.Game.Data.GameBoard>(json.text);
                    gameBoard.CheckValidity(gameOpenArgs.Key);
                });
            }



            assetLoader.AddAsset<GameObject>("assets/common/prefab", "Pause", true, (prefab) => {

                preloadedPrefabs.Add("GamePause", prefab);

            });

            assetLoader.AddAsset<GameObject>("assets/common/prefab", "GameOver", true, (prefab) => {

                preloadedPrefabs.Add("GameOver", prefab);

            });

            assetLoader.AddAsset<GameObject>("assets/common/prefab", "BuyUndo", true, (prefab) => {

                preloadedPrefabs.Add("BuyUndo", prefab);

            });

            assetLoader.AddAsset<GameObject>("assets/common/prefab", "NoMoreMove", true, (prefab) => {

                preloadedPrefabs.Add("NoMoreMove", prefab);

            });

            assetLoader.AddAsset<GameObject>("assets/game/popups", "Result", true, (prefab) => {

                preloadedPrefabs.Add("GameComplete", prefab);

            });

            // The overlay goes straight into the UI layer, and its Animator drives the start, Win
            // and Lose triggers used later.
            assetLoader.AddAsset<GameObject>("assets/game/prefab/base", "GameOverlays", true, (prefab) => {
                SingletonComponent<GameContainer>.Instance.Add(UILayer.UI, prefab);
                gameScreenAnimator = prefab.transform.GetComponent<Animator>();
            });

            // The board prefab provides the tile and entity factories that PreloadGameObjects
            // relies on. The entity factory is initialised with the character from the open
            // arguments.
            assetLoader.AddAsset<GameObject>("assets/game/prefab/base", "Board", true, (prefab) =>
                                             {

                preloadedPrefabs.Add("Board", prefab);

                this.tileFactory = prefab.transform.GetComponentInChildren<TilePrefabFactory>();
                this.entityFactory = prefab.transform.GetComponentInChildren<EntityPrefabFactory>();
                if (this.tileFactory == null || this.entityFactory == null)
                    Debug.LogError("The prefab factories are not initialized properly");

                this.entityFactory.init(gameOpenArgs.Character);
            });

            assetLoader.OnBegin += delegate
            {
                SingletonComponent<GameContainer>.Instance.Loading.Visible = true;
            };

            // Flags written by the loader callbacks and polled by the frame task below, since the
            // result is read one frame at a time instead of inside the callbacks.
            bool isError = false;
            bool isComplete = false;

            assetLoader.OnError += delegate (string error, string name)
            {
                Debug.Log("asset loader error = " + error + ", name = " + name);
                isError = true;
            };

            assetLoader.OnComplete += delegate
            {
                isComplete = true;
            };

            // A one-frame task that polls the flags. While neither flag is set it restarts itself,
            // so it checks again every frame until loading ends in error or completion.
            var task = new FrameTask(1);

            task.Finished += (manual) =>
            {
                // On error the download list and loaded bundles are dropped and the scene is
                // reloaded, so loading starts over from a fresh state.
                if (isError)
                {
                    assetLoader.ForceRemoveDownloadList();
                    assetLoader.ForceUnload();
                    Resources.UnloadUnusedAssets();

                    // since the asset bundle version might be old, reload the scene to init variables again
                    RetryScene.LoadScene();
                } else if (isComplete)
                {
                    PreloadGameObjects();
                } else
                {
                    task.Stop();
                    task.Start();
                }

            };
            task.Start();

            assetLoader.Load();
        }

        /// <summary>
        /// Second loading pass, driven by the board data: the background music, the tile, entity
        /// and HUD prefabs, and the environment background and decoration. On completion it hides
        /// the loading indicators and moves the state to Loading.
        /// </summary>
        private void PreloadGameObjects()
        {
            var assetLoader = SingletonComponent<AssetLoader>.Instance;
            assetLoader.Initialize(VersionNumber.Version);

            // Music files follow the board's bgm number padded to three digits; for example bgm 7
            // gives the bundle path assets/game/audio/bgm/7 and the clips bgm_puzzle_007_intro and
            // bgm_puzzle_007_loop.
            string bgm = string.Format("assets/game/audio/bgm/{0}", gameBoard.bgm);
            string audioIntro = "bgm_puzzle_" + gameBoard.bgm.ToString("000") + "_intro";
            string audioLoop = "bgm_puzzle_" + gameBoard.bgm.ToString("000") + "_loop";
            assetLoader.AddAssets<AudioClip>(bgm, new List<string>() { audioIntro, audioLoop }, false, assets =>
            {
                // If either clip is missing, loading carries on without music instead of failing
                // the pass.
                if (assets == null || !assets.ContainsKey(audioIntro) || !assets.ContainsKey(audioLoop))
                {
                    Debug.LogError("Unable to load Audio Assets");
                    return;
                }

                this.PlayBGM(assets[audioIntro], assets[audioLoop]);
            });

            // The tile factory groups the needed prefab names by bundle path, and each group fills
            // the factory when its bundle arrives.
            foreach (var group in this.tileFactory.GetAssetNames(gameBoard.GetTilesUsed()))
            {
                assetLoader.AddAssets<GameObject>(group.Key, group.Value, false, assets =>
                {
                    this.tileFactory.PopulatePrefabs(assets, group.Key);
                });
            }

            // The board's own entities plus the default model of every selectable character and
            // RisaBlock. This way any mate picked in the character dialog already has its prefab.
            var entitiesUsed = gameBoard.GetEntitiesUsed();
            entitiesUsed.Add(new KeyValuePair<EntityType, string>(EntityType.Risa, "default"));
            entitiesUsed.Add(new KeyValuePair<EntityType, string>(EntityType.Daniel, "default"));
            entitiesUsed.Add(new KeyValuePair<EntityType, string>(EntityType.Noa, "default"));
            entitiesUsed.Add(new KeyValuePair<EntityType, string>(EntityType.Emeralda, "default"));
            entitiesUsed.Add(new KeyValuePair<EntityType, string>(EntityType.Pierrot, "default"));
            entitiesUsed.Add(new KeyValuePair<EntityType, string>(EntityType.RisaBlock, "default"));

            foreach (var group in this.entityFactory.GetAssetNames(entitiesUsed))
            {
                assetLoader.AddAssets<GameObject>(group.Key, group.Value, false, assets =>
                {
                    this.entityFactory.PopulatePrefabs(assets);
                });
            }

            // An empty or null variation falls back to the default environment folder; any other
            // value is lowercased, so "Forest" loads from environment/forest.
            string decorationPath = "default";
            if (gameBoard.variation != null && gameBoard.variation != string.Empty)
            {
                decorationPath = gameBoard.variation.ToLowerInvariant();
            }

            // The HUD factory lives in the container's Hud layer and must be initialised before
            // GetAssetNames is asked for cut-in and lost-star prefabs.
            var hud = SingletonComponent<GameContainer>.Instance.GetLayer(UILayer.Hud);
            this.hudFactory = hud.transform.GetComponentInChildren<HudPrefabFactory>();
            this.hudFactory.init();

            var hudTypes = new List<HudType>();
            hudTypes.Add(HudType.CutinRisa);
            hudTypes.Add(HudType.CutinEmeralda);
            hudTypes.Add(HudType.CutinNoa);
            hudTypes.Add(HudType.CutinPierrot);
            hudTypes.Add(HudType.CutinDaniel);
            hudTypes.Add(HudType.LostStar);

            foreach (var group in this.hudFactory.GetAssetNames(hudTypes))
            {
                assetLoader.AddAssets<GameObject>(group.Key, group.Value, false, assets =>
                {
                    this.hudFactory.PopulatePrefabs(assets);
                });
            }

            assetLoader.AddAsset<GameObject>("assets/game/prefab/environment/" + decorationPath, "Background", true, (prefab) =>
            {

                SingletonComponent<GameContainer>.Instance.Add(GameLayer.Application, prefab);

            });

            assetLoader.AddAsset<GameObject>("assets/game/prefab/environment/" + decorationPath, "Decoration", true, (prefab) =>
            {

                SingletonComponent<GameContainer>.Instance.Add(UILayer.Dialog, prefab);

            });

            assetLoader.OnBegin += delegate
            {
                Debug.Log("Preload gameObjects start");
            };

            bool isError = false;
            bool isComplete = false;

            assetLoader.OnError += delegate (string error, string name)
            {
                Debug.Log("asset loader error = " + error + ", name = " + name);
                isError = true;
            };

            assetLoader.OnComplete += delegate
            {
                isComplete = true;
                Debug.Log("Preload gameObjects complete");
            };


            var task = new FrameTask(1);


            // Same polling scheme as PreLoad. Completion hides both the container's loading
            // indicator and the LoadingView, then hands control to Load on the next Update.
            task.Finished += (manual) =>
            {
                if (isError)
                {
                    assetLoader.ForceRemoveDownloadList();
                    assetLoader.ForceUnload();
                    Resources.UnloadUnusedAssets();

                    // since the asset bundle version might be old, reload the scene to init variables again
                    RetryScene.LoadScene();
                } else if (isComplete)
                {

                    SingletonComponent<GameContainer>.Instance.Loading.Visible = false;

                    state = GameViewState.Loading;

                    SingletonMonoBehaviour<LoadingView>.Instance.Hide();
                } else
                {
                    task.Stop();
                    task.Start();
                }
            };

            task.Start();
            assetLoader.Load();

            // start loading
            assetLoader.Load();
        }

        /// <summary>
        /// Builds the session from the preloaded assets: popups, HUD, the GameManager with AI,
        /// player and board, and objectives hooked to this view. It then applies the undo button
        /// layout and loads the board. Any failure ends the session and returns to the map.
        /// </summary>
        private void Load()
        {

            // Popups and HUD are created before the board check, so CreatePopups still needs the
            // prefab keys from PreLoad even if the board is missing.
            CreatePopups();
            CreateHud();

            if (this.gameBoard == null)
            {
                Debug.LogError("Stage Loading Failed!");
                FinishGame(false);
                return;
            }
            // The game manager, board manager and objectives manager are created fresh for each
            // session; restarts reopen the whole scene instead of reusing them.
            this.game = new GameManager();

            // Setup the AI for the Game Manager
            this.game.AI = new AIManager();
            // Add the Player Controller to the Game Manager
            this.game.Player = new PlayerController();

            // Analytics playingStats
            this.gameAnalytics = new GamePlayingAnalytics();
            this.gameAnalytics.SetUseHeart();

            // Create New Board
            var boardManager = new BoardManager();
            this.game.Board = boardManager;

            // Create Objectives for the game
            var objManager = new ObjectivesManager();
            // Add Objectives to Tracking
            objManager.ObjectiveUpdated += this.GameObjectiveChanged;
            objManager.ObjectivesFailed += this.GameFail;
            objManager.ObjectivesCompleted += this.GameComplete;
            // Wires each objective as it is added: the move counter and star objective are stored
            // on the game for later lookups, and the key and star objectives report pickups to
            // CollectedItem. These handlers are attached before SetupRules is called.
            objManager.ObjectiveAdded += (sender, e) =>
            {
                var move = e.Objective as Objective.MoveCounter;
                if (move != null)
                {
                    move.MaxMoves = move.MaxMoves;
                    this.game.MoveCnt = move;
                }

                var star = e.Objective as Objective.StarsCollected;
                if (star != null)
                {
                    this.game.StarCollect = star;
                }

                var key = e.Objective as Objective.KeysCollected;
                if (key != null)
                {
                    key.CollectedItem += this.CollectedItem;
                }

                var starC = e.Objective as Objective.StarsCollected;
                if (starC != null)
                {
                    starC.CollectedItem += this.CollectedItem;
                }
            };

            // Initiate the Game Settings from a stored file
            if (SingletonMonoBehaviour<CheatManager>.Instance.IsTestStage)
            {
                game.SetupRules(objManager, gameBoard.move, gameOpenArgs.Key, gameOpenArgs.Character);
            } else
            {
                game.SetupRules(objManager, gameOpenArgs.Move, gameOpenArgs.Key, gameOpenArgs.Character);
            }

            // Undo layout: IsMemento shows the plain undo button. Otherwise the free count picks
            // the button; for example FreeMementoCount 0 shows the buy button, 2 shows free slot
            // 2, and 5 shows slot 3.
            this.undoBtn.SetActive(gameOpenArgs.IsMemento);
            this.undoBuyBtn.SetActive(!gameOpenArgs.IsMemento && gameOpenArgs.FreeMementoCount == 0);
            this.undoFreeBtns[0].SetActive(false);
            this.undoFreeBtns[1].SetActive(!gameOpenArgs.IsMemento && gameOpenArgs.FreeMementoCount == 1);
            this.undoFreeBtns[2].SetActive(!gameOpenArgs.IsMemento && gameOpenArgs.FreeMementoCount == 2);
            this.undoFreeBtns[3].SetActive(!gameOpenArgs.IsMemento && 2 < gameOpenArgs.FreeMementoCount);

            GameObject board = this.preloadedPrefabs["Board"];
            var boardUiComponent = board.GetComponent<BoardUi>();

            // manually put into the layout
            SingletonComponent<GameContainer>.Instance.Add(GameLayer.Application, board);

            // The board UI follows the game state through OnStateChange, and each player move is
            // recorded for the result analytics.
            boardUiComponent.BoardManager = boardManager;
            this.game.OnStateChange += (object sender, System.EventArgs e) =>
            {
                boardUiComponent.GameStateChange(this.game.State);
            };

            this.game.Player.MoveIssued += (object sender, ControllerMovedIssuedArgs e) =>
            {
                gameAnalytics.AddMoved(e.Movement);
            };

            // A board that fails to load is logged and ends the session as a non-game-over exit to
            // the map.
            try
            {
                this.game.Board.LoadBoard(gameBoard);
            }
            catch(Exception e)
            {
                Debug.LogError(e);
                FinishGame(false);
                return;
            }

            // The next Update moves on to the tutorial step.
            this.state = GameViewState.Tutorial;
        }

        private void StartTutorial()
        {
            // Stages without a tutorial skip straight to character selection; otherwise selection
            // waits until the tutorial dialog is dismissed.
            if (gameOpenArgs.Tutorial != null)
            {
                var tutorial = TutorialDialog.Create(gameOpenArgs.Tutorial, false);
                tutorial.OnDismiss += () =>
                {
                    state = GameViewState.CharacterSelect;
                };
                tutorial.Show();
            } else
            {
                state = GameViewState.CharacterSelect;
            }
        }

        /// <summary>
        /// Shows the stage info dialog, where the player previews mates, starts, cancels or spends
        /// coins. Its events write analytics and move on to Ready or back to the map.
        /// </summary>
        private void ShowCharacterSelect()
        {
            // Uses the same move budget rule as Load: the board file for test stages, the open
            // arguments otherwise.
            var move = SingletonMonoBehaviour<CheatManager>.Instance.IsTestStage ? this.gameBoard.move : this.gameOpenArgs.Move;
            var dialog = UiPuzzleInfoDialog.Create(
                             SingletonMonoBehaviour<PuzzleSceneAdapter>.Instance.StageInfo,
                             move);
            dialog.Show();

            // Mate ids map to characters: 2 is Noa, 3 is Pierrot, 4 is Emeralda, 5 is Daniel, and
            // any other id falls back to Risa. The dialog also supplies that mate's move budget,
            // which replaces MaxMoves.
            dialog.selectMate += (mateId, moves) =>
            {
                EntityType entityType = EntityType.Risa;
                switch (mateId)
                {
                case 2:
                    entityType = EntityType.Noa;
                    break;
                case 3:
                    entityType = EntityType.Pierrot;
                    break;
                case 4:
                    entityType = EntityType.Emeralda;
                    break;
                case 5:
                    entityType = EntityType.Daniel;
                    break;
                default:
                    break;
                }

                this.game.previewCharacter(entityType);
                this.game.MoveCnt.MaxMoves = moves;
            };

            // Starting commits the previewed character with the board's noaHudFlag property and
            // records the character, play counts, coins, hearts and start time before the Ready
            // state.
            dialog.start += (total_play_count, total_clear_count, stage_play_count, stage_clear_count) =>
            {
                // send data
                var properties = new List<GameProperty>();
                properties.Add(new GameProperty("noaHudFlag", gameBoard.noaHudFlag.ToString()));
                game.selectedCharacter(new GameProperties(properties));

                gameAnalytics.SetCharacter(game.characterEntity.Type);
                gameAnalytics.SetPlayingCount(total_play_count, total_clear_count, stage_play_count, stage_clear_count);
                gameAnalytics.SetCoinAndHeart(SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo().totalCoins, SingletonMonoBehaviour<AppManager>.Instance.GetUserInfo().hp);
                gameAnalytics.setStartTime();
                this.state = GameViewState.Ready;
            };

            // Cancelling leaves the stage and clears the navigation stack back to the map.
            dialog.cancel += () =>
            {
                SingletonComponent<SceneNavigator>.Instance.Open("MapView", null, popStack: true, clearStack: true);
            };

            dialog.OnUsedCoin += (sender, e) =>
            {
                gameAnalytics.SetUseCoin();
            };
        }

        /// <summary>
        /// Plays the start animation and, after 0.45 seconds, moves to CutIn; tutorial id 1 also
        /// shows the touch hint at that point.
        /// </summary>
        private void StartReady()
        {
            this.gameScreenAnimator.SetTrigger("start");
            Task task = new TimerTask(0.45f);
            task.Finished += (manual) =>
            {
                this.state = GameViewState.CutIn;
                if (gameOpenArgs.Tutorial != null)
                {
                    if (gameOpenArgs.Tutorial.tutorialId == 1)
                    {
                        this.touchTutorialGameObject.SetActive(true);
                    }
                }
            };
            task.Start();
        }

        /// <summary>
        /// A character that implements ICutin and asks for it gets a cut-in prefab, and the skill
        /// step follows when its animation signals Moved. Otherwise, or if no prefab exists for the
        /// type, play starts directly.
        /// </summary>
        private void StartCutIn()
        {

            var cutable = this.game.characterEntity as ICutin;
            if (cutable != null && cutable.NeedCutin())
            {
                var cutInPrefab = this.hudFactory.CreateCutinPrefab(this.game.characterEntity.Type);
                if (cutInPrefab != null)
                {
                    SingletonComponent<GameContainer>.Instance.Add(UILayer.Hud, cutInPrefab);
                    this.cutin = cutInPrefab.transform.GetComponent<HudCutIn>();
                    this.cutin.Move();
                    this.cutin.Moved += (object sender, System.EventArgs e) =>
                    {
                        this.state = GameViewState.CutInSkill;
                    };
                } else
                {
                    this.state = GameViewState.Starting;
                }
            } else
            {
                this.state = GameViewState.Starting;
            }
        }

        /// <summary>
        /// Characters with ICutinSkill start their skill and hold the Starting state back for that
        /// skill's cut-in duration.
        /// </summary>
        private void StartCutInSkill()
        {
            var cutable = this.game.characterEntity as ICutinSkill;
            if (cutable != null)
            {
                game.StartSkill();
                Task task = new TimerTask(cutable.cutinSkillDuration);
                task.Finished += (manual) =>
                {
                    this.state = GameViewState.Starting;
                };
                task.Start();
            } else
            {
                this.state = GameViewState.Starting;
            }
        }

        /// <summary>
        /// Input opens only after two delays: 0.3 seconds before the game starts, then 0.6 seconds
        /// more before the player can act and the state becomes Running.
        /// </summary>
        private void StartGame()
        {
            this.gameScreenAnimator.SetTrigger("start");
            Task task = new TimerTask(0.3f);
            task.Finished += (manual) =>
            {
                this.game.StartGame();
                Task inputTask = new TimerTask(0.6f);
                inputTask.Finished += (manual2) =>
                {
                    this.game.Player.IsAcceptingInput = true;
                    this.state = GameViewState.Running;
                };
                inputTask.Start();
            };
            task.Start();
        }

        /// <summary>
        /// Called every frame while Running; the first player move also hides the tutorial touch
        /// hint.
        /// </summary>
        private void Running()
        {
            if (game.isPlayerMoving)
            {
                if (gameOpenArgs.Tutorial != null)
                {
                    if (gameOpenArgs.Tutorial.tutorialId == 1)
                    {
                        this.touchTutorialGameObject.SetActive(false);
                    }
                }
            }

            this.game.UpdateGame();
        }

        /// <summary>
        /// Entered through ShowPauseScreen; the pause popup's close handler decides between resume,
        /// retire and retry.
        /// </summary>
        private void Pause()
        {
            gameAnalytics.AddPause();
            this.game.Pause();
            this.pausePopup.Open();
        }

        /// <summary>
        /// Pauses the game, counts the event, and opens the buy-undo popup only after the "modoru"
        /// tutorial trigger calls back.
        /// </summary>
        private void BuyUndoPopupShow()
        {
            gameAnalytics.AddBuyUndo();
            this.game.Pause();
            TutorialDialog.ShowTrigger("modoru", () =>
            {
                this.gameBuyUndoPopup.Open();
            });
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtDisplayName( "BuyUndoPopupShow" );
        }

        /// <summary>
        /// Resumes the game and, after a 0.5 second cool-down, returns to Running, or to
        /// GameComplete if objectives completed while paused. It then tells the container's objects
        /// through OnGameResume.
        /// </summary>
        private void Resume()
        {
            this.game.Resume();
            // give a little bit of room for cool down before the complete state kicks in
            TimerTask task = new TimerTask(0.5f);
            task.Finished += (manual) =>
            {

                this.state = GameViewState.Running;

                //If the game was completed while on pause, go to the complete state
                if (isThisGameCompleted)
                {
                    this.state = GameViewState.GameComplete;
                }
                SingletonComponent<GameContainer>.Instance.BroadcastMessage("OnGameResume", SendMessageOptions.DontRequireReceiver);
            };
            task.Start();
        }

        /// <summary>
        /// Ends the session, sends a restart result and reopens this scene with the current
        /// navigation arguments.
        /// </summary>
        private void RestartGame()
        {
            this.game.End();

            this.gameOpenArgs = SceneNavigator.OpenArgs as GameOpenArgs;
            // A visible plain undo button (owned or bought) sets the memento flag on the
            // arguments, so the reopened stage keeps the undo.
            if (undoBtn.activeSelf)
            {
                this.gameOpenArgs.MementoFlagOn();
            }


            sendResultParameter(false, true, false, game.MoveCnt.LeftCount, game.MoveCnt.MaxMoves,
                                getCurrentStar(), gameResultArgs == null ? null : gameResultArgs.Type.ToString(), game.characterEntity.Type.ToString());

            SingletonComponent<SceneNavigator>.Instance.Open("GameView", SceneNavigator.OpenArgs, true, true);
        }

        /// <summary>
        /// Sends the puzzle_result analytics event. It combines the caller's outcome with the
        /// recorded moves, play counts, hearts, coins, timing and stage ids, and gameAnalytics must
        /// be set, which Load does. Calling it also marks the analytics as finished and stamps the
        /// end time.
        /// </summary>
        public void sendResultParameter(bool isGameClear, bool isRestart, bool retire, int moves,
                                        int maxMoves, int starCount, string dyingMessage, string characterName)
        {
            gameAnalytics.AddFinished();
            gameAnalytics.setEndTime();
            var parameters = new System.Collections.Generic.Dictionary<string, string>();

            parameters.Add("PZisgameclear", isGameClear.ToString());
            parameters.Add("PZisRestart", isRestart.ToString());
            parameters.Add("PZisRetire", retire.ToString());
            parameters.Add("PZmoves", moves.ToString());
            parameters.Add("PZmaxMoves", maxMoves.ToString());
            parameters.Add("PZstarCount", starCount.ToString());
            parameters.Add("PZdyingMessage", dyingMessage);
            parameters.Add("PZcharacter", characterName);
            parameters.Add("PZrecord", gameAnalytics.SendStrs);
            parameters.Add("PZUsedPassing", gameAnalytics.UsedPassing);
            parameters.Add("PZStageId", SingletonMonoBehaviour<PuzzleSceneAdapter>.Instance.StageInfo.id.ToString());
            parameters.Add("PZChapterId", SingletonMonoBehaviour<PuzzleSceneAdapter>.Instance.StageInfo.chapterId.ToString());
            parameters.Add("PZTotalPlayCount", gameAnalytics.TotalPlayCount.ToString());
            parameters.Add("PZTotalClearCount", gameAnalytics.TotalClearCount.ToString());
            parameters.Add("PZStagePlayCount", gameAnalytics.StagePlayCount.ToString());
            parameters.Add("PZStageClearCount", gameAnalytics.StageClearCount.ToString());
            // Having undo is inferred from the buy button being hidden, which is the case for
            // memento stages and for any remaining free undos.
            parameters.Add("PZHaveUndo", !undoBuyBtn.activeSelf ? "true" : "false");
            parameters.Add("PZHeartByStart", gameAnalytics.Heart.ToString());
            parameters.Add("PZCoinByStart", gameAnalytics.Coin.ToString());
            parameters.Add("PZStartTime", gameAnalytics.StartTimeStr);
            parameters.Add("PZEndTime", gameAnalytics.EndTimeStr);
            SingletonMonoBehaviour<AdjustManager>.Instance.addEventAtDisplayName("puzzle_result", null, null, parameters);
        }

        //　ポーズボタンを押しながら、ゲームオーバー画面を表示するとボタンが操作可能になったままだったので、ボタンを押せないようにしておくよ
        private void setActiveUI(bool active)
        {
            // The buttons are found by absolute hierarchy path, so renaming or moving these header
            // objects breaks this lookup.
            var pauseButton = GameObject.Find("Scene/Interface/UI/Header/Buttons/ButtonPause").GetComponent<Button>();
            pauseButton.interactable = active;
            var addButton = GameObject.Find("Scene/Interface/UI/Header/Buttons/ButtonHint").GetComponent<Button>();
            addButton.interactable = active;
        }
        
        /// <summary>
        /// Takes the highest slot that is active either in the header or as a fly-in. For example,
        /// a second star still flying in with only the first header slot on gives 2.
        /// </summary>
        private int getCurrentStar()
        {
            int starCount = 0;
            if (thirdStarGameObject.activeSelf || thirdHudStar.gameObject.activeSelf)
            {
                starCount = 3;
            }else if(secondStarGameObject.activeSelf || secondHudStar.gameObject.activeSelf)
            {
                starCount = 2;
            }else if(firstStarGameObject.activeSelf || firstHudStar.gameObject.activeSelf)
            {
                starCount = 1;
            }
            return starCount;
        }

        /// <summary>
        /// Exits to the map. When a session exists it first ends it and reports a retire or
        /// failure. isGameOver marks the retire flag: the pause-menu Retire path passes true, while
        /// load failures and the game-over popup pass false.
        /// </summary>
        private void FinishGame(bool isGameOver = true)
        {
            if(game != null)
            {
                this.game.End();

                sendResultParameter(false, false, isGameOver, game.MoveCnt.LeftCount, game.MoveCnt.MaxMoves, getCurrentStar(),
                                    gameResultArgs == null ? null : gameResultArgs.Type.ToString(), game.characterEntity.Type.ToString());
            }
            // exit out of the game
            SingletonComponent<SceneNavigator>.Instance.Open("MapView", null, popStack: true, clearStack: true);
        }

        /// <summary>
        /// Disables the header buttons and ends the game, plays the lose animation and sound with
        /// the music muted, and prepares the game-over popup's no-more-move text. After 2.5 seconds
        /// it moves to GameRetry, which opens that popup.
        /// </summary>
        private void GameOver()
        {
            setActiveUI(false);
            this.game.End();

            this.gameScreenAnimator.SetTrigger("Lose");

            // play stage fail sound
            this.audioManager.PlaySFX("Audio/Common/se_lose_001");
            this.audioManager.SetBGMVolume(0);

            Debug.Log("game over");
            var popup = this.gameOverPopup as GameOverPopup;
            if (popup != null)
            {
                popup.ShowActiveOfNoMoreMoveText(gameResultArgs);
            }
            Task task = new TimerTask(2.5f);
            task.Finished += (manual) =>
            {
		// Without a stored result the session stays in Waiting, and the game-over popup is not
		// opened.
		if (this.gameResultArgs == null)
		{
			Debug.LogWarning("Game Result is missing");
			return;
		}

                this.state = GameViewState.GameRetry;
                this.audioManager.SetBGMVolume(SingletonMonoBehaviour<Pelvazo.Common.Audio.AudioManager>.Instance.GetUserVolumeBGM());
            };
            task.Start();
        }

        /// <summary>
        /// The no-more-moves popup decides between buying extra moves and accepting game over.
        /// </summary>
        private void NoMoreMove()
        {
            Debug.Log("no more move");
            this.gameNoMoreMovePopup.Open();
        }

        /// <summary>
        /// Runs after a successful move purchase; the game gets a second before input returns to
        /// Running.
        /// </summary>
        private void AddMove()
        {
            game.AddMove();

            Task task = new TimerTask(1);
            task.Finished += (manual) =>
            {
                this.state = GameViewState.Running;
            };
            task.Start();
        }

        private void GameContinue()
        {
            this.gameOverPopup.Open();
        }

        private void GameOverRetry()
        {
            this.gameOverPopup.Open();
        }

        /// <summary>
        /// State handler for a completed stage. It plays the win animation and sound with the music
        /// muted, then after 2.5 seconds moves to Score and restores the user's music volume.
        /// </summary>
        private void GameComplete()
        {
            // The completion is handled here, so a later Resume (level 5's in GameScore) does not
            // route back to this state.
            isThisGameCompleted = false;
            this.game.End();

            this.gameScreenAnimator.SetTrigger("Win");

            // play stage clear sound
            this.audioManager.PlaySFX("Audio/Common/se_win_001");
            this.audioManager.SetBGMVolume(0);

            Task task = new TimerTask(2.5f);
            task.Finished += (manual) =>
            {
                this.state = GameViewState.Score;
                this.audioManager.SetBGMVolume(SingletonMonoBehaviour<Pelvazo.Common.Audio.AudioManager>.Instance.GetUserVolumeBGM());
            };
            task.Start();
        }

        /// <summary>
        /// Level 5 has no result popup: it resumes, reports a clear with zero stars and broadcasts
        /// PUZZLE_RESULT. A false reply runs this method again, which sends the analytics and
        /// broadcast once more. Other levels open the result popup and give it the stage info and
        /// star count.
        /// </summary>
        private void GameScore()
        {
            if (this.gameOpenArgs.Level == 5)
            {
                Resume();

                GameResult result = new GameResult();
                result.stageCleard = true;
                result.starCount = 0;
                sendResultParameter(true, false, false, game.MoveCnt.LeftCount, game.MoveCnt.MaxMoves,
                                    result.starCount, gameResultArgs == null ? null : gameResultArgs.Type.ToString(), game.characterEntity.Type.ToString());

                Messenger<GameResult, System.Action<bool>>.Broadcast("PUZZLE_RESULT", result,
                (ret)=>
                {
                    if(!ret)
                    {
                        GameScore();
                    }
                });
            }else
            {
                this.gameCompletePopup.Open();

                var popup = this.gameCompletePopup as GamePopupResult;
                if (popup == null)
                {
                    Debug.LogWarning("popup is not GamePopupResult");
                    return;
                }

                if (this.gameResultArgs == null)
                {
                    Debug.LogWarning("Game Result is missing");
                    return;
                }

                // The star count comes from the stars objective's Collected entry, and each
                // missing piece along the way is logged and leaves the popup without a count.
                var starResult = this.gameResultArgs.GetObjectiveByName("stars");
                if (starResult == null || starResult.Data == null || !starResult.Data.ContainsKey("Collected"))
                {
                    Debug.LogWarning("Star objective result is missing");
                    return;
                }

                popup.stageInfo = SingletonMonoBehaviour<PuzzleSceneAdapter>.Instance.StageInfo;
                popup.NbStars = starResult.Data["Collected"];
            }
        }

        /// <summary>
        /// Instantiates the popups from the preloaded prefabs, adds them hidden to the popup layer,
        /// and turns each popup's close result into a state change. It relies on PreLoad having
        /// stored every key used here.
        /// </summary>
        private void CreatePopups()
        {
            GameObject pause = this.preloadedPrefabs["GamePause"];
            this.pausePopup = pause.GetComponent<PopupDefault>();

            SingletonComponent<GameContainer>.Instance.Add(UILayer.Popup, pause, false);

            this.pausePopup.Visible = false;
            this.pausePopup.OnOpening += (sender, e) =>
            {
                SingletonComponent<GameContainer>.Instance.BroadcastMessage("OnGamePause", SendMessageOptions.DontRequireReceiver);
            };
            // Cancel resumes unless a restart is already pending. Accept with Retire mutes the
            // music, plays the fail sound and finishes the game; Accept with Retry restarts.
            this.pausePopup.OnClosed += (sender, e) =>
            {
                if (this.pausePopup.ReturnState == PopupReturnState.Cancel &&
                    this.state != GameViewState.RestartRequesting)
                {
                    this.state = GameViewState.Resuming;
                }

                if (this.pausePopup.ReturnState == PopupReturnState.Accept)
                {
                    if (this.pausePopup.UnityReturnString == "Retire")
                    {
                        this.state = GameViewState.Finishing;
                        this.audioManager.SetBGMVolume(0);
                        // play stage fail sound
                        this.audioManager.PlaySFX("Audio/Common/se_lose_001");
                    }

                    if (this.pausePopup.UnityReturnString == "Retry")
                    {
                        this.state = GameViewState.Restarting;
                    }
                }
            };

            GameObject buyUndo = this.preloadedPrefabs["BuyUndo"];
            this.gameBuyUndoPopup = buyUndo.GetComponent<PopupDefault>();

            SingletonComponent<GameContainer>.Instance.Add(UILayer.Popup, buyUndo, false);


            this.gameBuyUndoPopup.Visible = false;
            // A Buy result asks the app through PUZZLE_UNDO. Success swaps the buy button for the
            // plain undo button and resumes, and failure reopens the popup. Any other choice
            // resumes.
            this.gameBuyUndoPopup.OnClosed += (sender, e) =>
            {
                if (this.gameBuyUndoPopup.ReturnState == PopupReturnState.Accept)
                {
                    if (this.gameBuyUndoPopup.UnityReturnString == "Buy")
                    {
                        Messenger<System.Action<bool>>.Broadcast("PUZZLE_UNDO",
                        (ret)=>
                        {
                            if(ret)
                            {
                                this.undoBtn.SetActive(true);
                                this.undoBuyBtn.SetActive(false);
                                this.state = GameViewState.Resuming;
                            }else
                            {
                                gameBuyUndoPopup.Open();
                            }
                        });
                    }
                    else
                    {
                        this.state = GameViewState.Resuming;
                    }
                }
                else
                {
                    this.state = GameViewState.Resuming;
                }
            };

            GameObject noMoreMove = this.preloadedPrefabs["NoMoreMove"];
            this.gameNoMoreMovePopup = noMoreMove.GetComponent<PopupDefault>();

            // The notice text shows the coin cost of extra moves from the stage info, so the popup
            // states the current price.
            var text = noMoreMove.transform.Find ("Box").FindChild ("NoMoreMoveText").GetComponent<Text> ();
            text.text = string.Format ("※{0}チャリンひつようになります。", SingletonMonoBehaviour<PuzzleSceneAdapter>.Instance.StageInfo.consumCoinsAddPuzzleMove);

            SingletonComponent<GameContainer>.Instance.Add(UILayer.Popup, noMoreMove, false);

            this.gameNoMoreMovePopup.Visible = false;
             // Cancel, or Accept with Cancel, means game over. AddMove parks the session in
             // AddMoving, which Update ignores, until the PUZZLE_ADD_MOVE reply arrives. Success
             // adds 5 moves and goes to AddMove, while failure waits and reopens the popup.
             this.gameNoMoreMovePopup.OnClosed += (sender, e) =>
            {
                if (this.gameNoMoreMovePopup.ReturnState == PopupReturnState.Cancel)
                {
                    this.state = GameViewState.GameOver;
                }
                if (this.gameNoMoreMovePopup.ReturnState == PopupReturnState.Accept)
                {
                    if (this.gameNoMoreMovePopup.UnityReturnString == "AddMove")
                    {
                        this.state = GameViewState.AddMoving;

                        Messenger<System.Action<bool>>.Broadcast("PUZZLE_ADD_MOVE",
                        (ret)=>
                        {
                            if (ret)
                            {
                                this.state = GameViewState.AddMove;
                                game.MoveCnt.AddMoves(5);
                            }else
                            {
                                this.state = GameViewState.Waiting;
                                gameNoMoreMovePopup.Open();
                            }
                        });
                    }
                    if (this.gameNoMoreMovePopup.UnityReturnString == "Cancel")
                    {
                        this.state = GameViewState.GameOver;
                    }
                }
            };

            GameObject gameover = this.preloadedPrefabs["GameOver"];
            this.gameOverPopup = gameover.GetComponent<PopupDefault>();

            SingletonComponent<GameContainer>.Instance.Add(UILayer.Popup, gameover, false);

            this.gameOverPopup.Visible = false;
            // Both Cancel and Accept with ToMap end in FinishingGameOver, which exits to the map;
            // Retry restarts the stage.
            this.gameOverPopup.OnClosed += (sender, e) =>
            {
                if (this.gameOverPopup.ReturnState == PopupReturnState.Cancel)
                {
                    this.state = GameViewState.FinishingGameOver;
                }

                if (this.gameOverPopup.ReturnState == PopupReturnState.Accept)
                {
                    if (this.gameOverPopup.UnityReturnString == "ToMap")
                    {
                        this.state = GameViewState.FinishingGameOver;
                    }

                    if (this.gameOverPopup.UnityReturnString == "Retry")
                    {
                        this.state = GameViewState.Restarting;
                    }
                }
            };

            GameObject gamecomplete = this.preloadedPrefabs["GameComplete"];
            this.gameCompletePopup = gamecomplete.GetComponent<GamePopupResult>();

            SingletonComponent<GameContainer>.Instance.Add(UILayer.Popup, gamecomplete, false);

            this.gameCompletePopup.Visible = false;
            // On close it reports the clear with the stars from the stars objective, with Retry
            // recorded in stageRetry. The popup reopens without its animation whenever the
            // broadcast replies, whatever the reply.
            this.gameCompletePopup.OnClosed += (sender, e) =>
            {
                GameResult result = new GameResult();
                result.stageCleard = true;
                result.stageRetry = this.gameCompletePopup.UnityReturnString == "Retry";
                result.starCount = 3;
                var starResult = this.gameResultArgs.GetObjectiveByName("stars");
                result.starCount = starResult.Data["Collected"];
                sendResultParameter(true, false, false, game.MoveCnt.LeftCount, game.MoveCnt.MaxMoves, result.starCount, gameResultArgs == null ? null : gameResultArgs.Type.ToString(), game.characterEntity.Type.ToString());
                Messenger<GameResult, System.Action<bool>>.Broadcast("PUZZLE_RESULT", result,
                (ret)=>
                {
                    // reopen the result popup without its animation
                    GamePopupResult popup = this.gameCompletePopup as GamePopupResult;
                    popup.isNeedAnimation = false;
                    this.gameCompletePopup.Open();
                });
            };
        }

        /// <summary>
        /// Points each fly-in at its header slot. On arrival a star slot turns on only if the
        /// Collected count still exceeds its index, so a star lost in mid-flight leaves its slot
        /// off; for example a count of 1 turns on the first slot but not the second.
        /// </summary>
        private void CreateHud()
        {
            this.hudKey.Visible = false;
            this.hudKey.to = this.keyGameObject.transform.position;
            this.hudKey.Moved += (s, args) =>
            {
                this.keyGameObject.SetActive(true);
            };

            this.firstHudStar.Visible = false;
            this.firstHudStar.to = this.firstStarGameObject.transform.position;
            this.firstHudStar.Moved += (s, args) =>
            {
                int count = this.game.StarCollect.Data.Data ["Collected"];
                this.firstStarGameObject.SetActive (count > 0);
            };

            this.secondHudStar.Visible = false;
            this.secondHudStar.to = this.secondStarGameObject.transform.position;
            this.secondHudStar.Moved += (s, args) =>
            {
                int count = this.game.StarCollect.Data.Data ["Collected"];
                this.secondStarGameObject.SetActive (count > 1);
            };

            this.thirdHudStar.Visible = false;
            this.thirdHudStar.to = this.thirdStarGameObject.transform.position;
            this.thirdHudStar.Moved += (s, args) =>
            {
                int count = this.game.StarCollect.Data.Data ["Collected"];
                this.thirdStarGameObject.SetActive (count > 2);
            };

            // The turns counter scales from 1.1 down to 1.0 when HudTurns.Scale is used for the
            // low-move warning.
            var hudTurn = this.turns.GetComponent<HudTurns>();
            hudTurn.from = 1.1f;
            hudTurn.to = 1.0f;
        }

        /// <summary>
        /// Objectives completion handler. It records the result and finishes or stops every tween
        /// (DOTween.KillAll) so no fly-in is left mid-way, and it disables the header buttons. It
        /// moves to GameComplete only while Running; in any other state the isThisGameCompleted
        /// flag leaves it for Resume.
        /// </summary>
        private void GameComplete(object sender, ObjectivesEventArgs args)
        {
            isThisGameCompleted = true;
            Debug.Log("GameComplete: " + args);
            this.gameResultArgs = args;

            this.hudKey.StopTween(true);
            this.firstHudStar.StopTween(true);
            this.secondHudStar.StopTween(true);
            this.thirdHudStar.StopTween(true);
            DG.Tweening.DOTween.KillAll(false);
            setActiveUI(false);

            Debug.Log(" ### status : " + this.state);
            if (state != GameViewState.Running)
            {
                return;
            }


            this.state = GameViewState.GameComplete;
        }

        /// <summary>
        /// Objectives failure handler. Outside Running it is ignored once a non-NoMoreMove result
        /// is stored, but a stored NoMoreMove result still lets a later failure through. A
        /// NoMoreMove result opens the buy-moves popup and any other failure goes to game over.
        /// </summary>
        private void GameFail(object sender, ObjectivesEventArgs args)
        {
            if (this.state != GameViewState.Running)
            {
                //Check For No more Moves Case
                if (this.gameResultArgs != null && this.gameResultArgs.Type != ResultType.NoMoreMove)
                {
                    Debug.Log("Already Game Over");
                    return;
                }
            }

            Debug.Log("GameFail: " + args);
            this.gameResultArgs = args;

            if (gameResultArgs.Type == ResultType.NoMoreMove)
            {
                state = GameViewState.NoMoreMove;
            } else
            {
                state = GameViewState.GameOver;
            }
        }

        /// <summary>
        /// Pause is only accepted from Running, so presses during loading, cut-ins or popups are
        /// ignored.
        /// </summary>
        public void ShowPauseScreen()
        {
            if (this.state == GameViewState.Running)
            {
                this.state = GameViewState.Paused;
            }
        }

        /// <summary>
        /// Update stays idle while the game rewinds, and Running resumes two frames later.
        /// </summary>
        public void Undo()
        {
            state = GameViewState.Undo;
            gameAnalytics.AddUndo();
            this.game.Undo();

            var task = new FrameTask(2);
            task.Finished += (manual) =>
            {
                this.state = GameViewState.Running;
            };
            task.Start();
        }

        /// <summary>
        /// Spends a free undo only while free uses remain, then redraws the slots from the
        /// remaining count. For example, FreeMementoCount 3 and UndoCount 2 leave 1, which shows
        /// slot 1. At 0 the slot 0 image fades from 1 to 0 over 0.9 seconds after 0.1 seconds and
        /// hides, and the buy button appears.
        /// </summary>
        public void UndoFree()
        {
            if (0 < gameOpenArgs.FreeMementoCount - GameManager.UndoCount)
            {
                this.Undo();
            }

            var count = this.gameOpenArgs.FreeMementoCount - GameManager.UndoCount;
            this.undoFreeBtns[1].SetActive(count == 1);
            this.undoFreeBtns[2].SetActive(count == 2);
            this.undoFreeBtns[3].SetActive(2 < count);
            if (count == 0)
            {
                this.undoFreeBtns[1].SetActive(false);
                this.undoFreeBtns[2].SetActive(false);
                this.undoFreeBtns[3].SetActive(false);
                this.undoFreeBtns[0].SetActive(true);
                this.undoFreeBtns[0].GetComponent<Image>().DOAlpha(1, 0, 0.9f).SetDelay(0.1f).OnComplete(() =>
                {
                    this.undoFreeBtns[0].SetActive(false);
                });
                this.undoBuyBtn.SetActive(true);
            }
        }

        /// <summary>
        /// Buying undo is only offered from Running; Update then shows the buy-undo popup.
        /// </summary>
        public void BuyUndo()
        {
            if (this.state == GameViewState.Running)
            {
                this.state = GameViewState.BuyUndo;
            }
        }

        /// <summary>
        /// On each move counter change the turns display is redrawn only when the count differs,
        /// with blinking and scaling at 5 or fewer moves left; for example a count of 6 updates
        /// quietly and 5 starts the warning. The debug tile move counter is refreshed too.
        /// </summary>
        private void GameObjectiveChanged(object sender, ObjectiveEventArgs args)
        {
            var moveCounter = args.Objective as Objective.MoveCounter;
            if (moveCounter != null)
            {
                var startBlinking = moveCounter.LeftCount <= 5;
                var hudTurn = this.turns.GetComponent<HudTurns>();
                if(hudTurn.LeftTurns != moveCounter.LeftCount)
                {
                    hudTurn.SetTitle("のこり");
                    hudTurn.SetTurns(moveCounter.LeftCount, startBlinking);
                    hudTurn.Kill(true);

                    if (startBlinking)
                    {
                        hudTurn.Scale();
                    }
                }

                var hudTileMoveCounts = this.tileMoveCounts.GetComponent<HudTileMoveCounts>();
                if(this.game.characterEntity != null)
                    hudTileMoveCounts.SetTileMoveCounts(this.game.characterEntity.TileChangedCount);
            }
        }

        /// <summary>
        /// Updates the key and star HUD on pickups and losses. Gains on a non-memento character
        /// launch a fly-in from the entity's tile, while other changes set the slots directly. A
        /// memento character never animates.
        /// </summary>
        private void CollectedItem(object sender, ObjectiveCollectEventArgs e)
        {
            var key = sender as Objective.KeysCollected;
            if (key != null)
            {
                var count = key.Data.Data ["Collected"];

                // A key count above zero on a non-memento character flies to the header; otherwise
                // the slot just follows the count.
                var hud = !(this.game.characterEntity.IsMemento) && count > 0;
                if (hud)
                {
                    var keyEntity = e.CollectedEntity as Key;
                    if (keyEntity != null)
                    {
                        this.hudKey.Move(keyEntity.Tile);
                    }
                } else
                {
                    this.keyGameObject.SetActive(count > 0);
                }
            }

            var star = sender as Objective.StarsCollected;
            if (star != null)
            {
                var count = star.Data.Data ["Collected"];

                // A fly-in is due when some header slot is off but the count has reached it. The
                // count then picks the effect: 1 uses the first, 2 the second, and 3 or more the
                // third.
                var hud = !(this.game.characterEntity.IsMemento) && ((!this.firstStarGameObject.activeSelf && count >= 1) ||
                        (!this.secondStarGameObject.activeSelf && count >= 2) ||
                        (!this.thirdStarGameObject.activeSelf && count >= 3));
                if (hud)
                {
                    var starEntity = e.CollectedEntity as Star;
                    if (starEntity != null)
                    {
                        var hudStar = count < 3 ? (count < 2 ? this.firstHudStar : this.secondHudStar) : this.thirdHudStar;
                        hudStar.Move(starEntity.Tile);
                    }
                } else
                {
                    // A loss is any shown or flying slot above the new count; for example a count
                    // dropping from 2 to 1 while the second slot is lit spawns a lost-star effect
                    // at the character's tile and facing.
                    var lost = !(this.game.characterEntity.IsMemento) && (((this.firstStarGameObject.activeSelf || this.firstHudStar.Visible) && count < 1) ||
                                                                          ((this.secondStarGameObject.activeSelf || this.secondHudStar.Visible) && count < 2) ||
                                                                          ((this.thirdStarGameObject.activeSelf || this.thirdHudStar.Visible) && count < 3));
                    if (lost)
                    {
                        var lostStarPrefab = this.hudFactory.CreateHudPrefab(HudType.LostStar);
                        if (lostStarPrefab != null)
                        {
                            SingletonComponent<GameContainer>.Instance.Add(UILayer.Hud, lostStarPrefab);
                            var lostStar = lostStarPrefab.GetComponent<HudLostStar>();
                            lostStar.Move(this.game.characterEntity.Tile, this.game.characterEntity.Orientation);
                        }
                    }

                    // change the order to display removing before display the new one to avoid the animation display option issue
                    this.firstStarGameObject.SetActive(count >= 1);
                    this.secondStarGameObject.SetActive(count >= 2);
                    this.thirdStarGameObject.SetActive(count >= 3);
                }
            }
        }

        /// <summary>
        /// Skips replaying when the same intro and loop clips are already loaded in the music
        /// player, so a restart with the same track keeps its music running. Otherwise it plays the
        /// new clips at the user's volume.
        /// </summary>
        private void PlayBGM(AudioClip intro, AudioClip loop)
        {
            if (intro.EqualsAudioClip(this.audioManager.musicIntro.clip) && loop.EqualsAudioClip(this.audioManager.musicLoop.clip))
            {
                return;
            }

            this.audioManager.PlayBGM(intro, loop);
            this.audioManager.SetBGMVolume(SingletonMonoBehaviour<Pelvazo.Common.Audio.AudioManager>.Instance.GetUserVolumeBGM());
        }
    }
}
