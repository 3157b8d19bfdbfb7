/*
 * Runs one rhythm stage against the playing AudioSource, using its sample position as the game
 * clock. LoadStage reads the song data, sets the clip and background and builds the tracks.
 * StartGame clears old bubbles and scores and starts playback. Each call to Run then reads the
 * clock and touches, moves bubbles, judges taps and releases, and spawns upcoming notes. Tracks
 * report presses through events that write per-track sample arrays, which the judging steps
 * consume and zero. Init must precede LoadStage, and LoadToyImages must precede any toy note. When
 * playback wraps or ends, GameOver fades the tracks and decides the win by toys collected.
 */
namespace Pelvazo.Rhythm
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using SolnoTec;
    using Pelvazo.Common.Scene;
    using Pelvazo.Rhythm;
    using Pelvazo.Rhythm.Api;
    using Pelvazo.Rhythm.Database;

    public class RhythmManager : MonoBehaviour
    {
        [Header("Prefabs")]
        public GameObject trackPrefab;
        public GameObject bubblePrefab;
        public GameObject bubbleToyPrefab;
        public GameObject accuracyLabelPrefab;

        [Header("References")]
        public ComboScoreDisplay comboScoreDisplay;
        public Animator gameResultOverlayAnimator;

        /// <summary>
        /// Sprites keyed by toy id and filled by LoadToyImages. SpawnBubbles indexes it with each
        /// toy note's id, and the Dictionary indexer throws KeyNotFoundException for an id that was
        /// never loaded.
        /// </summary>
        private Dictionary<int, Sprite> toySprites;
        private SongData songData;
        /// <summary>
        /// Live Bubble components in spawn order. Every loop that removes from it runs from the
        /// end, so RemoveAt never shifts an entry that has not been visited yet.
        /// </summary>
        private ArrayList bubbles;
        private AudioSource songSource;
        private Animator backgroundAnimator;
        private Track[] tracks;
        /// <summary>
        /// Index into songData.notes of the next note SpawnBubbles will consider.
        /// </summary>
        private int currentMakerIndex;
        /// <summary>
        /// Sample position at which that note becomes due. Later notes include
        /// Constants.AUDIO_LATENCY; the first one, set in StartGame, does not.
        /// </summary>
        private int currentTimestamp;
        /// <summary>
        /// Song position in samples as read at the start of Run; Resume writes it back to the
        /// AudioSource.
        /// </summary>
        private int now;
        /// <summary>
        /// Playback time in whole seconds, rounded up.
        /// </summary>
        private int nowTime;
        /// <summary>
        /// For each track, the sample at which the latest unjudged press began. 0 means no pending
        /// press, so a press recorded at sample 0 counts as none.
        /// </summary>
        private int[] noteOnTimestamps;
        /// <summary>
        /// For each track, the sample of a release not yet handled. CheckNoteOff reads and zeroes
        /// every entry on each call.
        /// </summary>
        private int[] noteOffTimestamps;
        /// <summary>
        /// For each track, the long-note bubble currently being held, or null.
        /// </summary>
        private Bubble[] holdingNotes;
        public RhythmUI rhythmUI;
        private int score;
        /// <summary>
        /// Toys collected this run; GameOver compares it with songData.papemeloCount.
        /// </summary>
        private int papemeloCount;
        private int combo;
        /// <summary>
        /// Presses that matched no bubble.
        /// </summary>
        private int missTap;
        /// <summary>
        /// Bubbles that passed without a press.
        /// </summary>
        private int missNote;

        public event SongEndHandler OnSongEnd;
        public event StageLoadedHandler OnStageLoaded;

        /// <summary>
        /// Sound effects go through this singleton. The song volume comes from
        /// Pelvazo.Common.Audio.AudioManager in Init.
        /// </summary>
        public SolnoTec.AudioManager audioManager
        {
            get
            {
                return SolnoTec.SingletonComponent<SolnoTec.AudioManager>.Instance;
            }
        }

        public int Score
        {
            get
            {
                return this.score;
            }
        }

        /// <summary>
        /// Returns nowTime, the playback time in whole seconds rounded up, not a sample count.
        /// </summary>
        public int CurrentSamples
        {
            get
            {
                return this.nowTime;
            }
        }

        public int MaxSamples
        {
            get
            {
                // Clip length in seconds rounded up, the same unit as CurrentSamples; for example,
                // 125.3 s gives 126.
                return Mathf.CeilToInt(this.songSource.clip.length);
            }
        }

        public int PapemeloCount
        {
            get
            {
                return this.papemeloCount;
            }
        }

        /// <summary>
        /// Must run before LoadStage and StartGame, because it creates the bubble list and fetches
        /// the AudioSource that they use.
        /// </summary>
        public void Init()
        {
            this.bubbles = new ArrayList();
            this.songSource = GetComponent<AudioSource>();
            this.songSource.volume = SingletonMonoBehaviour<global::Pelvazo.Common.Audio.AudioManager>.Instance.GetUserVolumeBGM();
        }

        /// <summary>
        /// Zeroes the clock, combo, score and counters, refreshes the combo, score and toy labels,
        /// and restores track opacity, so tracks must already exist. Bubbles and playback are left
        /// to the callers.
        /// </summary>
        private void ResetGame()
        {
            this.gameResultOverlayAnimator.SetTrigger("reset");
            this.now = 0;
            this.nowTime = 0;
            this.combo = 0;
            this.score = 0;
            this.papemeloCount = 0;
            this.missTap = 0;
            this.missNote = 0;
            this.comboScoreDisplay.SetScore(0);
            this.rhythmUI.SetScore(this.score);
            this.rhythmUI.SetToyScore(0);
            this.ResetTracks();
        }

        /// <summary>
        /// One frame of play, in a set order. The clock is read first so that input events stamp
        /// this frame's sample. Bubbles move and expire before judging. Presses are judged before
        /// releases, so a long note grabbed this frame is already in holdingNotes for CheckNoteOff.
        /// New bubbles spawn last.
        /// </summary>
        public void Run()
        {
            int prevNow = this.now;
            this.now = this.songSource.timeSamples;
            int time = Mathf.CeilToInt(this.songSource.time);
            // Rounding up gives 0 only when time is exactly 0; in that case nowTime keeps its
            // previous value.
            this.nowTime = (time != 0) ? time : this.nowTime;

            // The song counts as over when the sample position has gone backwards since the last
            // call, as when the clip wraps, or when it sits exactly on the clip's sample count.
            if (prevNow > this.songSource.timeSamples || this.now == this.songSource.clip.samples)
            {
                // StartCoroutine runs GameOver up to its first yield right away, so the song is
                // already stopped and now is 0 for the remaining steps of this call.
                StartCoroutine(GameOver());
            }

            // Only touch input is read here.
            HandleTouchEvents();

            this.MoveBubbles();
            this.CheckNoteOn();
            this.CheckNoteOff();
            this.SpawnBubbles();
        }

        /// <summary>
        /// Ends play without GameOver. It stops the audio, resets scores and labels, and destroys
        /// all bubbles; no end event fires.
        /// </summary>
        public void Stop()
        {
            this.songSource.Stop();
            this.ResetGame();
            this.CleanupGameObjects();
        }

        /// <summary>
        /// AudioSource.Stop rewinds the clip, so the position survives only in now, which Resume
        /// restores.
        /// </summary>
        public void Pause()
        {
            this.songSource.Stop();
        }

        public void Resume()
        {
            this.songSource.Play();
            // now still holds the last sample Run read, since Pause leaves it untouched.
            this.songSource.timeSamples = now;
        }

        /// <summary>
        /// Clears the result overlay, then restarts from sample 0 through StartGame.
        /// </summary>
        public void Retry()
        {
            this.gameResultOverlayAnimator.SetTrigger("reset");
            this.StartGame();
        }

        /// <summary>
        /// Result sequence after the song: stop the audio, fade the tracks, wait two seconds, then
        /// raise OnSongEnd, fire the Win or Lose overlay trigger and play the matching sound
        /// effect.
        /// </summary>
        public IEnumerator GameOver()
        {
            this.songSource.Stop();
            this.now = 0;
            yield return StartCoroutine(FadeOutTracks());

            yield return new WaitForSeconds(2);

            // Reaching the stage's toy target wins regardless of score. With a target of 10,
            // collecting 10 or more wins and collecting 9 loses.
            var hasWon = papemeloCount >= songData.papemeloCount;

            if (this.OnSongEnd != null)
            {
                this.OnSongEnd(hasWon);
            }

            this.gameResultOverlayAnimator.SetTrigger((hasWon) ? "Win" : "Lose");

            if (hasWon) audioManager.PlaySFX("Audio/Common/se_win_001");
            else audioManager.PlaySFX("Audio/Common/se_lose_001");
        }

        /// <summary>
        /// Lowers the alpha of each track and its "track sprite" child by one step per frame. The
        /// 0.05 step is taken before each track, not once per pass. With two tracks they get 0.95
        /// and 0.90, then 0.85 and 0.80. The while test runs only after a full pass.
        /// </summary>
        private IEnumerator FadeOutTracks()
        {
            float colorAlpha = 1;
            while (colorAlpha > 0)
            {
                for (int i = 0; i < tracks.Length; i++)
                {
                    colorAlpha -= .05f;
                    SpriteRenderer spriteRenderer = tracks[i].GetComponent<SpriteRenderer>();
                    // Each track prefab needs a child named "track sprite".
                    SpriteRenderer childSpriteRenderer = tracks[i].transform.FindChild("track sprite").GetComponent<SpriteRenderer>();
                    spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, colorAlpha);
                    childSpriteRenderer.color = new Color(childSpriteRenderer.color.r, childSpriteRenderer.color.g, childSpriteRenderer.color.b, colorAlpha);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Puts back the full opacity lowered by FadeOutTracks, keeping each color's RGB values.
        /// </summary>
        private void ResetTracks()
        {
            // Reset opacity
            for (int i = 0; i < tracks.Length; i++)
            {
                SpriteRenderer spriteRenderer = tracks[i].GetComponent<SpriteRenderer>();
                SpriteRenderer childSpriteRenderer = tracks[i].transform.FindChild("track sprite").GetComponent<SpriteRenderer>();
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 1);
                childSpriteRenderer.color = new Color(childSpriteRenderer.color.r, childSpriteRenderer.color.g, childSpriteRenderer.color.b, 1);
            }
           
        }

        /// <summary>
        /// Builds the id-to-sprite map from the toyImages data file, loading each image from
        /// Images/Rhythm/Toys by its name.
        /// </summary>
        public void LoadToyImages()
        {
            this.toySprites = new Dictionary<int, Sprite>();
            var toyImages = ToyImages.LoadFromFile("Data/RhythmData/toyImages");

            // 파찌 이미지는 처음에 다 로드해놓습니다.
            for (int i = 0; i < toyImages.data.Length; i++)
            {
                var toyImage = toyImages.data[i];
                var path = "Images/Rhythm/Toys/" + toyImage.imageName;
                // Resources.Load returns null for a missing path, and that null is stored under
                // the id.
                var sprite = Resources.Load<Sprite>(path);
                // Dictionary.Add throws ArgumentException if the file lists an id twice. Calling
                // the method again replaces the whole map.
                this.toySprites.Add(toyImage.id, sprite);
            }
        }

        public void LoadStage(Stage stage)
        {
            this.songData = stage.GetSongData();
            // Set before any SetToyScore call, so the toy label shows the stage's target as its
            // total.
            this.rhythmUI.SetMaxToyScore(this.songData.papemeloCount);
            this.songSource.clip = stage.GetAudioClip();
            // Reaches the background Image through a fixed child path under the GameContainer
            // singleton; FindChild returns null if any name on the path is absent.
            var background = SingletonComponent<GameContainer>.Instance.transform.FindChild("Environment").FindChild("Canvas").FindChild("Background");
            var backgroundImage = background.GetComponent<Image>();
            backgroundImage.sprite = stage.GetSongBackground();

            // A cover prefab is optional. When one loads, its Animator gets the Reset trigger in
            // StartGame and Checkpoint triggers as toys are collected.
            if (!string.IsNullOrEmpty(this.songData.backgroundCover))
            {
                var backgroundPrefab = Resources.Load(string.Format("Prefabs/Rhythm/Backgrounds/{0}", this.songData.backgroundCover)) as GameObject;
                if (backgroundPrefab != null)
                {
                    var backgroundPrefabObject = Instantiate<GameObject>(backgroundPrefab);
                    this.backgroundAnimator = backgroundPrefabObject.GetComponent<Animator>();
                }
                else
                {
                    // With no prefab at that path the animator is cleared, so those triggers are
                    // skipped.
                    this.backgroundAnimator = null;
                }
            }

            // Reallocates the per-track arrays, so any stored presses and held notes are dropped.
            CreateTracks(this.songData.trackCount);

            // Raised once the clip, background and tracks are ready.
            if (this.OnStageLoaded != null)
            {
                this.OnStageLoaded();
            }
        }

        /// <summary>
        /// Requires LoadStage first. songData.notes must hold at least one note, or the lookup of
        /// the first timestamp throws.
        /// </summary>
        public void StartGame()
        {
            // Rewinds the audio and the game clock together. The first Run then starts with a
            // previous position of 0, which cannot exceed the current sample, so it is not read as
            // a wrap.
            this.songSource.timeSamples = this.now = 0;
            this.CleanupGameObjects();
            this.ResetGame();
            this.currentMakerIndex = 0;
            this.currentTimestamp = this.songData.notes[this.currentMakerIndex].timestamp;
            this.gameResultOverlayAnimator.SetTrigger("start");

            if(this.backgroundAnimator != null)
            {
                this.backgroundAnimator.SetTrigger("Reset");
            }

            this.songSource.Play();
        }

        /// <summary>
        /// Instantiates one Track per lane under this object and sizes the per-track arrays to
        /// match, all indexed by track id.
        /// </summary>
        private void CreateTracks(int trackCount)
        {
            this.tracks = new Track[trackCount];
            this.noteOnTimestamps = new int[trackCount];
            this.noteOffTimestamps = new int[trackCount];
            this.holdingNotes = new Bubble[trackCount];
            for (int i = 0; i < trackCount; i++)
            {
                GameObject trackObject = Instantiate(this.trackPrefab, Vector3.zero, Quaternion.identity);
                trackObject.transform.SetParent(transform);
                Track track = trackObject.GetComponent<Track>();
                track.Init(i, trackCount);
                this.tracks[i] = track;
                this.noteOnTimestamps[i] = 0;
                this.noteOffTimestamps[i] = 0;

                // track is declared inside the loop, so each handler captures its own Track. A
                // press stores the current sample and drops any unhandled release for that lane.
                track.OnTapStart += delegate
                {
                    this.noteOnTimestamps[track.id] = this.now;
                    this.noteOffTimestamps[track.id] = 0;
                };

                // A release stores the current sample, which CheckNoteOff reads on its next call.
                track.OnTapEnd += delegate
                {
                    this.noteOffTimestamps[track.id] = this.now;
                };
            }
        }

        /// <summary>
        /// Destroys every bubble and clears the held notes.
        /// </summary>
        private void CleanupGameObjects()
        {
            for (int i = this.bubbles.Count - 1; i >= 0; i--)
            {
                var bubble = (Bubble)this.bubbles[i];
                Destroy(bubble.gameObject);
                this.bubbles.RemoveAt(i);
            }

            for (int i = 0; i < this.holdingNotes.Length; i++)
            {
                this.holdingNotes[i] = null;
            }
        }

        /// <summary>
        /// Bubble.Move returns false once a bubble should go; the bubble then leaves the list and
        /// Remove is called on it.
        /// </summary>
        private void MoveBubbles()
        {
            for (int i = this.bubbles.Count - 1; i >= 0; i--)
            {
                var bubble = (Bubble)this.bubbles[i];
                bool valid = bubble.Move(this.now);
                if (!valid)
                {
                    this.bubbles.RemoveAt(i);
                    bubble.Remove();
                }
            }
        }

        /// <summary>
        /// Matches each lane's pending press against the bubbles, newest first. A bubble on a lane
        /// with no pending press that reports itself missed breaks the combo. A pending press that
        /// a bubble accepts as tappable scores that bubble and is zeroed, so one press hits at most
        /// one bubble. Any press still pending after the pass counts as a miss tap.
        /// </summary>
        private void CheckNoteOn()
        {
            for (int i = this.bubbles.Count - 1; i >= 0; i--)
            {
                var bubble = (Bubble)this.bubbles[i];
                var track = bubble.Track;
                var noteOnTimestamp = this.noteOnTimestamps[track];
                if (noteOnTimestamp == 0 && bubble.isMissed(now))
                {
                    this.combo = 0;
                    this.comboScoreDisplay.SetScore(this.combo);
                    this.missNote++;
                    CreateAccuracyLabel(NoteAccuracy.MISSED);
                    continue;
                }

                if (!bubble.isTappable(noteOnTimestamp))
                {
                    continue;
                }

                // The combo rises before GetScore, so the hit counts toward its own bonus; the
                // 31st hit in a row already earns +10.
                this.combo++;
                this.comboScoreDisplay.SetScore(this.combo);

                var accuracy = bubble.Trigger(this.now);
                this.score += GetScore(accuracy);
                this.rhythmUI.SetScore(this.score);
                // Consumes the press, so later bubbles on this lane and the stray-press check
                // below do not see it.
                this.noteOnTimestamps[track] = 0;

                // An exact type check: only a bubble whose runtime type is BubbleToy counts as a
                // toy.
                if (bubble.GetType() == typeof(BubbleToy))
                {
                    if (accuracy == NoteAccuracy.TOY_GET)
                    {
                        var bubbleToy = (BubbleToy)bubble;
                        this.tracks[track].ToyBubbleExplosion(bubbleToy.toySpriteRenderer.sprite);
                        ++this.papemeloCount;

                        this.rhythmUI.SetToyScore(this.papemeloCount);

                        // Each fifth of the stage target triggers a background Checkpoint. With a
                        // target of 12, 12 / 5 is 2 by integer division, so it fires at 2, 4 and
                        // so on up to 12. A target under 5 would give a divisor of 0, which the
                        // first test rules out.
                        if (this.songData.papemeloCount >= 5 && this.papemeloCount % (this.songData.papemeloCount / 5) == 0 && this.backgroundAnimator != null)
                        {
                            this.backgroundAnimator.SetTrigger("Checkpoint");
                        }
                    }
                }
                else
                {
                    CreateAccuracyLabel(accuracy);
                    this.tracks[track].AddBubbleExplosion();

                    // Long notes get their note explosion on release in CheckNoteOff instead.
                    if (!bubble.isLongNote())
                    {
                        this.tracks[track].NoteBubbleExplosion();
                    }
                }

                // A held long note waits in holdingNotes until CheckNoteOff releases it, and the
                // lane's particles run meanwhile.
                if (bubble.isLongNote())
                {
                    this.holdingNotes[track] = bubble;
                    this.tracks[track].particles.Play();
                    this.tracks[track].particles.startLifetime = this.tracks[track].particles.startLifetime;
                }
            }

            // A lane whose press is still pending hit no tappable bubble this frame, so the press
            // is cleared and counted as a miss tap.
            for (int i = 0; i < this.holdingNotes.Length; i++)
            {
                var noteOnTimestamp = this.noteOnTimestamps[i];
                if (noteOnTimestamp != 0)
                {
                    this.noteOnTimestamps[i] = 0;
                    this.combo = 0;
                    this.comboScoreDisplay.SetScore(this.combo);
                    this.missTap++;
                    CreateAccuracyLabel(NoteAccuracy.MISSED);
                }
            }
        }

        /// <summary>
        /// Spawns a label for the accuracy at (0, -3, 0), and values below NoteAccuracy.MISSED get
        /// no label. SetParent keeps the world position by default.
        /// </summary>
        private void CreateAccuracyLabel(int accuracy)
        {
            if (accuracy < NoteAccuracy.MISSED)
            {
                return;
            }

            var accuracyLabelObject = Instantiate(this.accuracyLabelPrefab, Vector3.down * 3, Quaternion.identity);
            accuracyLabelObject.transform.SetParent(transform);
            var accuracyLabel = accuracyLabelObject.GetComponent<AccuracyLabel>();
            accuracyLabel.SetAccuracy(accuracy);
        }

        /// <summary>
        /// Base points by accuracy plus a combo bonus. A combo of 0-30 adds 0, 31-50 adds 10,
        /// 51-100 adds 20, and above 100 adds 30. For example, PERFECT at combo 60 gives 120. Any
        /// other accuracy, including misses and toy catches, gives 0 regardless of combo.
        /// </summary>
        private int GetScore(int accuracy)
        {
            int comboBonus;

            if (this.combo <= 30)
            {
                comboBonus = 0;
            }
            else if (this.combo <= 50)
            {
                comboBonus = 10;
            }
            else if (this.combo <= 100)
            {
                comboBonus = 20;
            }
            else
            {
                comboBonus = 30;
            }

            switch (accuracy)
            {
                case NoteAccuracy.GOOD:
                    return 50 + comboBonus;
                case NoteAccuracy.GREAT:
                    return 80 + comboBonus;
                case NoteAccuracy.PERFECT:
                    return 100 + comboBonus;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Stars from the score measured against songData.averageScore. With an average of 10000, a
        /// score below 8000 gives 0, below 10000 gives 1, below 12000 gives 2, and 12000 or more
        /// gives 3.
        /// </summary>
        public int GetStarScore()
        {
            if (this.score < this.songData.averageScore * .8f)
            {
                return 0;
            }
            else if (this.score < this.songData.averageScore)
            {
                return 1;
            }
            else if (this.score < this.songData.averageScore * 1.2f)
            {
                return 2;
            }
            else
            {
                return 3;
            }
        }

        /// <summary>
        /// Ends held long notes. Each lane's release stamp is read and zeroed on every call,
        /// whether or not a note is held, so a release with nothing held is dropped. A held note
        /// ends when its finger lifts or once isValid reports it over at now. Release returns the
        /// accuracy, which is scored like a press but leaves the combo unchanged.
        /// </summary>
        private void CheckNoteOff()
        {
            for (int i = 0; i < this.holdingNotes.Length; i++)
            {
                var note = this.holdingNotes[i];
                var noteOffTimestamp = this.noteOffTimestamps[i];

                this.noteOffTimestamps[i] = 0;

                if (note == null)
                {
                    continue;
                }

                if (noteOffTimestamp != 0 || !note.isValid(this.now))
                {
                    var accuracy = this.holdingNotes[i].Release(this.now);
                    CreateAccuracyLabel(accuracy);
                    this.score += GetScore(accuracy);
                    this.rhythmUI.SetScore(this.score);
                    this.holdingNotes[i] = null;
                    this.tracks[i].particles.Stop();
                    
                    // A missed release gets no note explosion.
                    if(accuracy != NoteAccuracy.MISSED)
                    {
                        this.tracks[i].NoteBubbleExplosion();
                    }
                }
            }
        }

        /// <summary>
        /// Spawns at most one note per call, once now plus Constants.LOOK_AHEAD reaches the next
        /// note's time, so several notes due together appear on consecutive calls. A note of any
        /// other type spawns nothing but still advances the index.
        /// </summary>
        private void SpawnBubbles()
        {
            if (this.currentMakerIndex < this.songData.notes.Length && this.now + Constants.LOOK_AHEAD >= this.currentTimestamp)
            {
                var model = this.songData.notes[this.currentMakerIndex];
                GameObject prefab = null;

                switch (model.type)
                {
                    case BubbleType.Note:
                        prefab = this.bubblePrefab;
                        break;
                    case BubbleType.Papemelo:
                        prefab = this.bubbleToyPrefab;
                        break;
                    default:
                        prefab = null;
                        break;
                }

                if (prefab != null)
                {
                    var bubbleObject = Instantiate(prefab, Vector3.zero, Quaternion.identity);
                    bubbleObject.transform.SetParent(transform);
                    var bubble = bubbleObject.GetComponent<Bubble>();
                    // Lane numbers wrap onto the built tracks; for example, note lane 5 with 2
                    // tracks lands on track 1.
                    var track = model.track % this.tracks.Length;
                    bubble.Init(model.timestamp, model.duration, track, this.tracks[track].x);

                    // A note with a positive duration is a long note and gets a tail.
                    if (model.type == BubbleType.Note && model.duration > 0)
                    {
                        bubble.AddTail();
                    }

                    if (model.type == BubbleType.Papemelo)
                    {
                        // The toy prefab must carry a BubbleToy for this cast, and its sprite
                        // comes from toySprites, which LoadToyImages fills.
                        var bubbleToy = (BubbleToy)bubble;
                        bubbleToy.SetPapemeloParams(model.toy, model.tapCount);
                        bubbleToy.SetToySprite(this.toySprites[model.toy]);
                    }

                    this.bubbles.Add(bubble);
                }

                this.currentMakerIndex++;

                if (this.currentMakerIndex < this.songData.notes.Length)
                {
                    this.currentTimestamp = this.songData.notes[this.currentMakerIndex].timestamp + Constants.AUDIO_LATENCY;
                }
            }
        }

        /// <summary>
        /// Only the Began and Ended touch phases act. A begin raycasts for a lane, and an end
        /// releases whichever lane that finger holds.
        /// </summary>
        private void HandleTouchEvents()
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                var touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                {
                    TapStart(touch.position, touch.fingerId);
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    TapEnd(touch.fingerId);
                }
            }
        }

        private void HandleMouseEvents()
        {
            if (Input.GetMouseButtonDown(0))
            {
                TapStart(Input.mousePosition, 1);
            }
            else if (Input.GetMouseButtonUp(0))
            {
                TapEnd(1);
            }
        }

        private void HandleKeyboardEvents()
        {
            if (Input.GetKeyDown(KeyCode.F))
            {
                var pos = SingletonComponent<GameContainer>.Instance.Camera.WorldToScreenPoint(tracks[0].transform.position);
                var v = new Vector2(pos.x, pos.y);
                TapStart(v, 1);
            }
            else if (Input.GetKeyUp(KeyCode.F))
            {
                TapEnd(1);
            }

            if (Input.GetKeyDown(KeyCode.J))
            {
                var pos = SingletonComponent<GameContainer>.Instance.Camera.WorldToScreenPoint(tracks[1].transform.position);
                var v = new Vector2(pos.x, pos.y);
                TapStart(v, 2);
            }
            else if (Input.GetKeyUp(KeyCode.J))
            {
                TapEnd(2);
            }

            if (Input.GetKey(KeyCode.A))
            {
                this.songSource.time += Time.deltaTime * 5;
            }
        }

        /// <summary>
        /// Casts a physics ray from the game camera through the screen point. Only a hit object
        /// carrying a Track is pressed, and the finger id is kept so that the same finger's later
        /// end releases it.
        /// </summary>
        private void TapStart(Vector2 position, int fingerId)
        {
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(SingletonComponent<GameContainer>.Instance.Camera.ScreenPointToRay(position), out hit))
            {
                var track = hit.transform.GetComponent<Track>();
                if (track == null)
                {
                    return;
                }

                track.TapStart(fingerId);
            }
        }

        /// <summary>
        /// Sent to every track, but each one releases only if this finger pressed it.
        /// </summary>
        private void TapEnd(int fingerId)
        {
            for (int i = 0; i < this.tracks.Length; i++)
            {
                this.tracks[i].TapEnd(fingerId);
            }
        }

        /// <summary>
        /// hasWon is true when the toy target was reached.
        /// </summary>
        public delegate void SongEndHandler(bool hasWon);
        public delegate void StageLoadedHandler();
    }
}
