/*
 * Plays a scripted chat scenario described by a JSONObject inside a Unity canvas, and resumes it
 * from a progress index stored in PlayerPrefs per stage. Init applies stage-wide settings and
 * instantly rebuilds the groups already seen before that index (the Continue* methods). It then
 * starts GenerateAllDialogs, which works through the remaining groups one by one: it applies
 * environment effects, animates avatars, dialogs and stickers, and waits on timers or taps. The
 * shared flags skip, resetting, userInteracted, userPause, userAutoPlay and forceContinue steer
 * every wait. lastDialogGroup and lastAvatar carry the current group and speaker between the
 * Create* coroutines. At the end it appends an EndOfScenario that raises OnNextChapter or
 * OnNextStage and deletes the saved index.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using DG.Tweening;
using Pelvazo.Common.Audio;
using Pelvazo.Common.Ui;
using Pelvazo.Scenario.Hud;

public class DialogSeq : MonoBehaviour
{
  public static readonly int DefaultCanvasWidth = 750;
  /// <summary>
  /// Reference height used by ContentOffset to turn the scroll position into an offset.
  /// </summary>
  public static readonly int DefaultCanvasHeight = 1334;
  /// <summary>
  /// Scene references wired in the inspector; canvasContainer must hold "Content/Bg" and "Shadow"
  /// children, and dialogsContainer receives every spawned group, end marker and clear button.
  /// </summary>
  public Transform canvasContainer;
  public Transform contentContainer;
  public Transform dialogsContainer;
  public ScrollRect dialogsScrollRect;
  public ScenarioProgressGauge scenarioProgressGauge;
  public Image scenarioFadeImage;
  public GameObject dialogGroupPrefab;
  public GameObject avatarPrefab;
  public GameObject namePrefab;
  public GameObject dialogPrefab;
  public GameObject stickerPrefab;
  public GameObject endOfScenarioPrefab;
  public GameObject clearScenarioPrefab;

  [Tooltip("Dialog steps will be triggered by the user instead of by delayed time")]
  public bool interactive;

  [Tooltip("Time that we will wait for next dialog to appear.")]
  public float dialogDelay = 0.5f;

  [Tooltip("Dialog bubble animation speed")]
  public float dialogSpeed = 0.25f;

  [Tooltip("Dialog text animation speed")]
  public float textSpeed = 0.025f;

  [Tooltip("Dialog text delay time")]
  public float textDelay = 0.1f;

  // Json-Data
  private JSONObject fontSettings;

  /// <summary>
  /// Stays -1 until Init reads "id"; ContinueKey formats it, so 7 gives "CONTINUE_INDEX_007".
  /// </summary>
  private int stageId = -1;
  private int nextStageId = -1;
  /// <summary>
  /// A positive value makes the end marker offer the next chapter instead of the next stage.
  /// </summary>
  private int nextChapterId = -1;
  private int defaultFontsizeName = 16;
  /// <summary>
  /// Set by CreateDialogGroup before any avatar, dialog or sticker is created, because those
  /// coroutines animate its scroll and content height.
  /// </summary>
  private DialogGroup lastDialogGroup;
  /// <summary>
  /// Most recent avatar; later groups without an avatar still change its expression when a dialog
  /// names one.
  /// </summary>
  private Avatar lastAvatar;
  /// <summary>
  /// Width kept free beside an avatar's dialogs; each avatar resets it to 100 plus its size, so
  /// size 80 gives 180, the initial value.
  /// </summary>
  private int avatarMargin = 180;
  /// <summary>
  /// Width kept free for narration dialogs in groups without an avatar.
  /// </summary>
  private int margin = 90;
  /// <summary>
  /// Running height of the dialog list: reset from the container size after layout settles, raised
  /// for stickers and group spacing, reset again after a clear.
  /// </summary>
  private float currentHeight;
  private float dialogMaxWidth;
  private int canvasWidth;
  private int scenarioIndex;
  private int scenarioCount;
  /// <summary>
  /// True while ClearDialogGroups fades and destroys groups; WaitForNextStep ignores taps during
  /// that time.
  /// </summary>
  private bool resetting;
  private bool isEndOfScenario;
  /// <summary>
  /// While true, GetDialogDuration shrinks every timed step to 0.001 s; set while a loading view is
  /// shown and cleared when it finishes fading out.
  /// </summary>
  private bool skip;

  public delegate void OnNextStepHandler();

  public delegate void OnNextChapterHandler(int nextChapterId);

  public delegate void OnStageHandler();

  /// <summary>
  /// Private backing delegate; outside code can only add or remove handlers through OnNextStep,
  /// which GenerateAllDialogs raises before each group.
  /// </summary>
  private event OnNextStepHandler nextStepHandlers;

  public event OnNextStepHandler OnNextStep
  {
    add { nextStepHandlers += value; }
    remove { nextStepHandlers -= value; }
  }

  /// <summary>
  /// Raised from the end marker with the chosen chapter id.
  /// </summary>
  private event OnNextChapterHandler nextChapterHandlers;

  public event OnNextChapterHandler OnNextChapter
  {
    add { nextChapterHandlers += value; }
    remove { nextChapterHandlers -= value; }
  }

  /// <summary>
  /// Raised from the end marker when the next stage is chosen or no end type applies.
  /// </summary>
  private event OnStageHandler nextStageHandlers;

  public event OnStageHandler OnNextStage
  {
    add { nextStageHandlers += value; }
    remove { nextStageHandlers -= value; }
  }

  public string ContinueKey
  {
    // Depends on stageId, so it is only meaningful after Init has read "id".
    get { return "CONTINUE_INDEX_" + stageId.ToString("000"); }
  }

  public bool IsEndOfScenario
  {
    get { return isEndOfScenario; }
  }

  /// <summary>
  /// Rebuilds without animation the groups before the saved index and restores the last background,
  /// BGM and BGM volume they set. It returns the saved index unchanged; 0 (nothing saved) or an
  /// empty list returns at once. startIndex lets the force-continue path rebuild only the groups it
  /// skipped.
  /// </summary>
  private int GenerateContinue (JSONObject dialogsData, int startIndex = 0)
  {
    int continueIndex = PlayerPrefs.GetInt (ContinueKey, 0);
    if (continueIndex == 0 || dialogsData.Count <= 0) {
      return continueIndex;
    }

    var groupDatas = new List<JSONObject> ();
    JSONObject bgData = null;
    JSONObject bgmVolumeData = null;
    JSONObject bgmData = null;
    // Stops at the saved index or the list end, whichever comes first; for each key, later groups
    // overwrite the values from earlier ones.
    for (int i = startIndex; i < continueIndex && i < dialogsData.Count; i++) {
      JSONObject dialogGroupData = dialogsData [i];

      if (dialogGroupData ["bgmVolume"] != null) {
        bgmVolumeData = dialogGroupData ["bgmVolume"];
      }

      if (dialogGroupData ["bgm"] != null) {
        bgmData = dialogGroupData ["bgm"];
      }

      if (dialogGroupData ["bg"] != null) {
        bgData = dialogGroupData ["bg"];
      }
     
      groupDatas.Add (dialogGroupData);

      // A group with "clear" empties the list, the clearing group included, so only groups after
      // the last clear are rebuilt. With saved index 5 and a clear at index 2, only groups 3 and 4
      // appear.
      if (dialogGroupData ["clear"] != null) {
        groupDatas.Clear ();
      }
    }

    foreach (var groupData in groupDatas) {
      ContinueDialogGroup (groupData);
    }

    if (bgmVolumeData != null) {
      var volume = bgmVolumeData.f;
      SingletonMonoBehaviour<AudioManager>.Instance.SetMasterVolumeBGM (volume);
    }

    // As in SetEnvironment: a clip name, or "stop".
    if (bgmData != null) {
      if (bgmData.str.Equals ("stop")) {
        AudioManager.StopBGM ();
      } else {
        PlayBGM (DefaultDataAsset<UnityEngine.Object>.GetAudioClip (bgmData.str + "_intro"), DefaultDataAsset<UnityEngine.Object>.GetAudioClip (bgmData.str + "_loop"));
      }
    }

    if (bgData != null) {
      Sprite sprite = DefaultDataAsset<UnityEngine.Object>.GetSprite (bgData.str);
      if (sprite != null) {
        Image image = canvasContainer.Find ("Content").Find ("Bg").GetComponent<Image> ();
        image.sprite = sprite;
      } else {
        Debug.LogError ("BG:\"" + bgData.str + "\" was not found in AssetBundle.");
      }
    }

    return continueIndex;
  }

  /// <summary>
  /// Instant counterpart of CreateDialogGroup: the same layout and alignment, but no sound effects,
  /// scrolling, text reveal or waits, and lastDialogGroup is left unchanged.
  /// </summary>
  private void ContinueDialogGroup (JSONObject groupData)
  {
    if (groupData ["dialogs"] == null) {
      return;
    }

    string alignment = groupData ["alignment"] == null ? null : groupData ["alignment"].str;

    GameObject group = Instantiate (this.dialogGroupPrefab);
    group.transform.SetParent (dialogsContainer, false);
    group.name = "DialogGroup";

    Transform content = group.transform.Find ("Content");
    Transform dialogs = content.Find ("Dialogs");

    // "left" and "right" align the group and its dialog column to that side; any other value, or
    // none, centers them.
    if (alignment == "left") {
      // グループ左寄せ
      group.GetComponent<HorizontalLayoutGroup> ().childAlignment = TextAnchor.UpperLeft;
      dialogs.GetComponent<VerticalLayoutGroup> ().childAlignment = TextAnchor.UpperLeft;
      content.GetComponent<RectTransform> ().pivot = new Vector2 (0, 1);

    } else if (alignment == "right") {
      // グループ右寄せ
      group.GetComponent<HorizontalLayoutGroup> ().childAlignment = TextAnchor.UpperRight;
      dialogs.GetComponent<VerticalLayoutGroup> ().childAlignment = TextAnchor.UpperRight;
      content.GetComponent<RectTransform> ().pivot = new Vector2 (1, 1);

    } else {
      // グループ中央寄せ
      group.GetComponent<HorizontalLayoutGroup> ().childAlignment = TextAnchor.UpperCenter;
      dialogs.GetComponent<VerticalLayoutGroup> ().childAlignment = TextAnchor.UpperCenter;
      content.GetComponent<RectTransform> ().pivot = new Vector2 (0.5f, 1);
    }

    Avatar avatar = null;
    if (groupData ["avatar"] != null) {
      avatar = ContinueAvatar(group.transform, content, groupData ["avatar"], alignment);
    }

    // A group without an avatar is treated as narration, which changes dialog styling and the
    // width limit.
    bool isVoiceInOff = (groupData ["avatar"] == null);

    JSONObject dialogsData = groupData ["dialogs"];
    for (int i = 0; i < dialogsData.Count; i++) {
      if (dialogsData [i] ["text"] != null) {
        ContinueDialog (dialogs, avatar, i, dialogsData [i], alignment, isVoiceInOff);

      } else if (dialogsData [i] ["sticker"] != null) {
        ContinueSticker (dialogs, avatar, i, dialogsData [i], alignment);
      }
    }
  }

  /// <summary>
  /// Builds an avatar without animation and orders it beside the group content, returning it
  /// because the caller needs it directly.
  /// </summary>
  private Avatar ContinueAvatar (Transform parent, Transform content, JSONObject avatarData, string alignment)
  {
    string avatarType = avatarData ["type"].str;
    int avatarSize = (int)avatarData ["size"].n;
    bool reversed = (avatarData ["reversed"] != null && avatarData ["reversed"].b);
    string avatarName = (avatarData ["name"] == null ? null : avatarData ["name"].str);

    GameObject avatarObject = Instantiate (this.avatarPrefab);
    avatarObject.transform.SetParent (parent, false);
    avatarObject.name = "Avatar";

    Avatar avatar = avatarObject.GetComponent<Avatar> ();
    avatar.Init (avatarType, "default", avatarSize, reversed, avatarName, fontSettings);

    // アバターの頭上限制御
    avatarMargin = 100 + avatarSize;

    if (alignment == "left") {
      // アバター左寄せ
      content.SetParent (null, false);
      content.SetParent (parent, false);

    } else if (alignment == "right") {
      // アバター右寄せ
      avatar.transform.SetParent (null, false);
      avatar.transform.SetParent (parent, false);
      avatar.GetComponent<RectTransform> ().pivot = new Vector2 (1, 1);
    }

    return avatar;
  }

  private void ContinueDialog (Transform parent, Avatar avatar, int i, JSONObject dialogData, string alignment, bool isVoiceInOff)
  {
    string text = dialogData ["text"].str.Replace ("@n", "\n");
    string state = (dialogData ["state"] == null ? "default" : dialogData ["state"].str);
    string icon = (dialogData ["icon"] == null ? string.Empty : dialogData ["icon"].str);
    // A dialog's own alignment wins; otherwise center groups (also those without alignment, laid
    // out centered) keep center and all others read left.
    string textAlignment = (dialogData ["alignment"] == null ? (alignment != null && !alignment.Equals ("center") ? "left" : "center") : dialogData ["alignment"].str);

    GameObject dialogObject = Instantiate (this.dialogPrefab);
    dialogObject.transform.SetParent (parent, false);
    dialogObject.name = "Dialog" + i;

    Dialog dialog = dialogObject.GetComponent<Dialog> ();
    dialog.Init (text, state, icon, alignment, textAlignment, isVoiceInOff, fontSettings);

    // ボイスと台詞の上限制御
    dialogMaxWidth = (!isVoiceInOff ? canvasWidth - avatarMargin : canvasWidth - margin);

    // 状態変更
    if (avatar != null) {
      // When the group has an avatar, each dialog sets its expression, falling back to "default".
      string expression = (dialogData ["expression"] == null ? "default" : dialogData ["expression"].str);
      avatar.SetState (expression);
      lastAvatar = avatar;
    }

    // Also lets a dialog in a group without an avatar change the expression of the most recent
    // avatar, when it names one.
    if (lastAvatar != null && dialogData ["expression"] != null) {
      lastAvatar.SetState (dialogData ["expression"].str);
    }
  }

  /// <summary>
  /// Instant counterpart of CreateSticker; the bottom pivot follows the group alignment, and
  /// centered stickers stretch to full width with a transparent background.
  /// </summary>
  private void ContinueSticker(Transform parent, Avatar avatar, int i, JSONObject dialogData, string alignment)
  {
    GameObject stickerObject = Instantiate (this.stickerPrefab);
    stickerObject.transform.SetParent (parent, false);
    stickerObject.name = "Sticker" + i;

    Sticker sticker = stickerObject.GetComponent<Sticker> ();
    sticker.Init (dialogData);

    if (alignment == "left") {
      // グループ左寄せ
      stickerObject.GetComponent<RectTransform> ().pivot = new Vector2 (0, 0);

    } else if (alignment == "right") {
      // グループ右寄せ
      stickerObject.GetComponent<RectTransform> ().pivot = new Vector2 (1, 0);

    } else {
      // グループ中央寄せ
      stickerObject.GetComponent<RectTransform> ().pivot = new Vector2 (0.5f, 0);
      stickerObject.GetComponent<HorizontalLayoutGroup> ().childForceExpandWidth = true;
      stickerObject.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0f);
    }

    // 状態変更
    if (avatar != null) {
      string expression = (dialogData ["expression"] == null ? "default" : dialogData ["expression"].str);
      avatar.SetState (expression);
      lastAvatar = avatar;
    }

    // Grows the running height by the sticker height minus 20, matching CreateSticker.
    currentHeight += stickerObject.GetComponent<RectTransform>().sizeDelta.y - 20;
  }

  /// <summary>
  /// Entry point: reads stage ids and settings, applies the stage background, shadow and BGM, then
  /// rebuilds the seen groups before the live playback coroutine starts, so the rebuilt groups come
  /// first in the container.
  /// </summary>
  public void Init (JSONObject scenarioData)
  {
    // The canvas width is the base for every dialog width limit.
    canvasWidth = (int)canvasContainer.GetComponent<RectTransform> ().sizeDelta.x;
    dialogMaxWidth = (canvasWidth - margin);

    // Stage ID
    if (scenarioData ["id"] != null) {
      stageId = (int)scenarioData ["id"].i;
    }

    // PHPとの兼ね合い(next_stage_id)
    if (scenarioData ["next_stage_id"] != null) {
      nextStageId = (int)scenarioData ["next_stage_id"].i;
    }

    // JSONとの兼ね合い(nextStageId)
    if (scenarioData ["nextStageId"] != null) {
      // Read after "next_stage_id", so when both keys are present the camelCase value wins.
      nextStageId = (int)scenarioData ["nextStageId"].i;
    }

    // Next Chapter ID
    if (scenarioData ["nextChapterId"] != null) {
      nextChapterId = (int)scenarioData ["nextChapterId"].i;
    }

    // Font 設定取得
    this.fontSettings = scenarioData ["fontSettings"];

    // BG
    if (scenarioData ["bg"] != null) {
      Sprite sprite = DefaultDataAsset<UnityEngine.Object>.GetSprite (scenarioData ["bg"].str);
      if (sprite != null) {
        Image image = canvasContainer.Find ("Content").Find ("Bg").GetComponent<Image> ();
        image.sprite = sprite;
      } else {
        Debug.LogError ("BG:\"" + scenarioData ["bg"].str + "\" was not found in AssetBundle.");
      }
    }

    // Shadow
    if (scenarioData ["shadowOpacity"] != null) {
      Image shadow = canvasContainer.Find ("Shadow").GetComponent<Image> ();
      shadow.SetAlpha (scenarioData ["shadowOpacity"].f);
    }

    // BGM
    if (scenarioData ["bgm"] != null) {
      string bgmName = scenarioData ["bgm"].str;
      AudioClip intro = DefaultDataAsset<UnityEngine.Object>.GetAudioClip (bgmName + "_intro");
      AudioClip loop = DefaultDataAsset<UnityEngine.Object>.GetAudioClip (bgmName + "_loop");
      PlayBGM (intro, loop);

      if (intro == null) {
        Debug.LogError ("BGM:\"" + bgmName + "_intro\" was not found in AssetBundle.");
      }

      if (loop == null) {
        Debug.LogError ("BGM:\"" + bgmName + "_loop\" was not found in AssetBundle.");
      }
    }

    // May override the stage background and BGM with those last set by already-seen groups.
    GenerateContinue (scenarioData ["dialogGroups"]);
    StartCoroutine (GenerateAllDialogs (scenarioData ["dialogGroups"]));
  }

  /// <summary>
  /// Main playback loop over the groups from the saved index to the end. It saves progress before
  /// each group, so after a restart groups before that index are rebuilt and the current group
  /// plays again.
  /// </summary>
  private IEnumerator GenerateAllDialogs (JSONObject dialogsData)
  {
    if (dialogsData.Count <= 0) {
      yield break;
    }

    // Lets one frame pass before reading the container height, so the groups rebuilt by
    // GenerateContinue have been laid out.
    yield return null;

    currentHeight = dialogsContainer.GetComponent<RectTransform> ().sizeDelta.y;

    // Load PlayerPrefs ContinueIndexKey
    int continueIndex = PlayerPrefs.GetInt (ContinueKey, 0);

    for (int i = continueIndex; i < dialogsData.Count; i++) {
      JSONObject groupData = dialogsData [i];
      scenarioIndex = i;
      // Set each pass so ScenarioProgress has a count; with one group the progress reads 0.
      scenarioCount = dialogsData.Count;

      // Progress Gauge
      scenarioProgressGauge.SetProgress (ScenarioProgress ());

      if (nextStepHandlers != null) {
        nextStepHandlers ();
      }

      // Saves the index of the group now starting: resuming at index i rebuilds groups 0 to i-1
      // and replays group i.
      PlayerPrefs.SetInt (ContinueKey, scenarioIndex);
      PlayerPrefs.Save ();

      // Loading Start
      if (groupData ["loadingShow"] != null) {
        yield return StartCoroutine (ShowLoadingView (groupData ["loadingShow"]));
      }

      // SetEnvironment
      yield return StartCoroutine (SetEnvironment (groupData));

      // CreateDialogGroup
      yield return StartCoroutine (CreateDialogGroup (groupData));

      // Clear DialogGroups
      if (groupData ["clear"] != null) {
        JSONObject clearData = groupData ["clear"];
        // With "button": true, playback stops at a tappable marker until the user presses it, and
        // only then clears.
        if (clearData ["button"] != null && clearData ["button"].b == true) {
          yield return StartCoroutine (CreateClearScenario (clearData));
        }

        yield return StartCoroutine (ClearDialogGroups ());
        yield return StartCoroutine (WaitForNextStep (GetDialogDuration (0.1f), true));
      }

      // Loading End
      if (groupData ["loadingHide"] != null) {
        yield return StartCoroutine (CloseLoadingView (groupData ["loadingHide"]));
      }

      // Force Continue
      if (forceContinue) {
        // Marks every group as seen, rebuilds the rest of the list instantly from the next group,
        // and leaves the loop to go straight to the end marker.
        PlayerPrefs.SetInt (ContinueKey, dialogsData.Count);
        PlayerPrefs.Save ();
        GenerateContinue (dialogsData, i + 1);
        break;
      }
    }

    isEndOfScenario = true;

    // Append End Of Scenario
    yield return CreateEndOfScenario (nextChapterId);

    // Reset ContinueIndexKey
    PlayerPrefs.DeleteKey (ContinueKey);
    PlayerPrefs.Save ();
  }

  /// <summary>
  /// Picks the end type and wires the end marker's choice to the outside events. A positive chapter
  /// id always wins, then the one fixed stage id that shows GameClear; all other cases go to the
  /// next stage.
  /// </summary>
  private IEnumerator CreateEndOfScenario (int nextChapterId)
  {
    EndOfScenario.EndTypes endType = EndOfScenario.EndTypes.None;
    if (0 < nextChapterId) {
      endType = EndOfScenario.EndTypes.NextChapter;
    } else if (stageId == 419) {
      endType = EndOfScenario.EndTypes.GameClear;
    } else {
      endType = EndOfScenario.EndTypes.NextStage;
    }

    EndOfScenario endOfScenario = Instantiate (this.endOfScenarioPrefab).GetComponent<EndOfScenario> ();
    endOfScenario.transform.SetParent (dialogsContainer, false);
    endOfScenario.name = "EndOfScenario";
    endOfScenario.Init (stageId, endType);

    // OnNext Binding
    endOfScenario.OnNext += delegate(EndOfScenario.EndTypes selectEndType) {
      switch (selectEndType) {
      case EndOfScenario.EndTypes.GameClear:
        if(nextChapterHandlers != null){
          // GameClear is reported through the chapter event with the fixed value 999, not through
          // the stage event.
          nextChapterHandlers(999);
        }
        break;
      case EndOfScenario.EndTypes.NextChapter:
        if(nextChapterHandlers != null){
          nextChapterHandlers(nextChapterId);
        }
        break;
      case EndOfScenario.EndTypes.NextStage:
      case EndOfScenario.EndTypes.None:
        if(nextStageHandlers != null){
          nextStageHandlers();
        }
        break;
      }
    };

    // Waits for the marker's own scroll animation; the user's choice arrives later through the
    // OnNext delegate.
    yield return endOfScenario.AnimateScroll ();
  }

  /// <summary>
  /// Leaves the BGM running when both the intro and loop clips match what the AudioManager already
  /// plays, so repeated "bgm" keys do not restart the track.
  /// </summary>
  private void PlayBGM (AudioClip intro, AudioClip loop)
  {
    AudioManager manager = SingletonMonoBehaviour<AudioManager>.Instance;

    // すでに同じBGMが流れている場合は再生しない
    if (intro.EqualsAudioClip (manager.musicIntro.clip) && loop.EqualsAudioClip (manager.musicLoop.clip)) {
      return;
    }

    manager.PlayBGM (intro, loop);
  }

  /// <summary>
  /// Accepts either a clip name or an object {"se", "pause"}. A null value plays nothing. Every
  /// call yields one frame.
  /// </summary>
  private IEnumerator PlaySE (JSONObject seData)
  {
    if (seData != null) {

      // Stringの場合
      Debug.Log ("IsString :" + seData.IsString);
      if (seData.IsString == true) {
        string se = seData.str;
        AudioClip audioClip = DefaultDataAsset<UnityEngine.Object>.GetAudioClip (se);
        if (audioClip == null) {
          Debug.LogError ("SE:\"" + se + "\" was not found in AssetBundle.");
        } else {
          SingletonMonoBehaviour<AudioManager>.Instance.PlaySE (audioClip);
        }

      } else {

        string se = seData ["se"].str;
        bool isPause = (seData ["pause"] != null && seData ["pause"].b == true);
        AudioClip audioClip = DefaultDataAsset<UnityEngine.Object>.GetAudioClip (se);
        if (audioClip == null) {
          Debug.LogError ("SE:\"" + se + "\" was not found in AssetBundle.");
        } else {
          Debug.Log ("isPause :" + isPause);
          // Pausing mutes the BGM master volume, then a DOTween that does nothing runs for the
          // clip's length and sets the volume back to 1 when it completes.
          if (isPause) {
            // Music PAUSE & Play SE
            SingletonMonoBehaviour<AudioManager>.Instance.SetMasterVolumeBGM (0f);
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE (audioClip);
            Debug.Log("=======" + "audioClip.length : " + audioClip.length);
            DOTween.To (
              value => {
                // nothing
              }, 1.0f, 0.0f, audioClip.length).OnComplete (() => {
                // RESTART BGM
                SingletonMonoBehaviour<AudioManager>.Instance.SetMasterVolumeBGM (1f);
              });

          } else {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySE (audioClip);
          }
        }
      }
    }

    yield return null;

  }

  /// <summary>
  /// Shows the loading view, with type 2 and transparent black as defaults. It sets skip so that
  /// every timed step runs almost instantly underneath, and returns once the fade-in has finished.
  /// </summary>
  private IEnumerator ShowLoadingView (JSONObject groupData)
  {
    long loadingType = (groupData ["loadingType"] == null ? 2 : groupData ["loadingType"].i);
    float red = (groupData ["red"] == null ? 0f : groupData ["red"].f);
    float green = (groupData ["green"] == null ? 0f : groupData ["green"].f);
    float blue = (groupData ["blue"] == null ? 0f : groupData ["blue"].f);
    float alpha = (groupData ["alpha"] == null ? 0f : groupData ["alpha"].f);

    bool animating = true;
    skip = true;

    LoadingView.Option option = new LoadingView.Option ();
    option.type = (LoadingView.Option.LoadingType)loadingType;
    option.color = new Color (red, green, blue, alpha);
    option.autoHide = false;
    option.onFadeInFinished += delegate {
      animating = false;
    };
    option.onFadeOutFinished += delegate {
      // Cleared only when the view has faded out, which CloseLoadingView waits for.
      skip = false;
    };

    SingletonMonoBehaviour<LoadingView>.Instance.Show (option);

    while (animating) {
      yield return null;
    }

    yield return null;
  }

  /// <summary>
  /// Hides the loading view and waits until its fade-out has cleared skip; if no view was shown,
  /// skip is already false and this returns after one frame.
  /// </summary>
  private IEnumerator CloseLoadingView (JSONObject groupData)
  {
    SingletonMonoBehaviour<LoadingView>.Instance.Hide ();

    while (skip) {
      yield return null;
    }

    yield return null;
  }

  /// <summary>
  /// Applies a group's environment keys in a fixed order: BGM volume, BGM, background, fade-out,
  /// shake, fade-in, then sleep. The fades and the sleep are awaited; the shake runs in the
  /// background.
  /// </summary>
  private IEnumerator SetEnvironment (JSONObject groupData)
  {
    // BGMVolume
    if (groupData ["bgmVolume"] != null) {
      float volume = groupData ["bgmVolume"].f;
      SingletonMonoBehaviour<AudioManager>.Instance.SetMasterVolumeBGM (volume);
    }



    // BGM
    if (groupData ["bgm"] != null) {
      string bgmName = groupData ["bgm"].str;
      // "stop" is a reserved value that stops the music instead of naming a clip.
      if (bgmName.Equals("stop")) {
        AudioManager.StopBGM();
      } else {
        AudioClip intro = DefaultDataAsset<UnityEngine.Object>.GetAudioClip (bgmName + "_intro");
        AudioClip loop = DefaultDataAsset<UnityEngine.Object>.GetAudioClip (bgmName + "_loop");
        PlayBGM (intro, loop);
        
        if (intro == null) {
          Debug.LogError ("BGM:\"" + bgmName + "_intro\" was not found in AssetBundle.");
        }
        
        if (loop == null) {
          Debug.LogError ("BGM:\"" + bgmName + "_loop\" was not found in AssetBundle.");
        }
      }
    }

    // BG
    if (groupData ["bg"] != null) {
      Sprite sprite = DefaultDataAsset<UnityEngine.Object>.GetSprite (groupData ["bg"].str);
      if (sprite != null) {
        Image image = canvasContainer.Find ("Content").Find ("Bg").GetComponent<Image> ();
        image.sprite = sprite;
      } else {
        Debug.LogError ("BG:\"" + groupData ["bg"].str + "\" was not found in AssetBundle.");
      }
    }

    // Fadeout
    if (groupData ["fadeout"] != null) {
      JSONObject fadeoutData = groupData ["fadeout"];
      // The fade colour defaults to white, and the overlay goes from transparent to opaque over
      // 0.3 s by default.
      float red = (fadeoutData ["red"] == null ? 1 : fadeoutData ["red"].f);
      float green = (fadeoutData ["green"] == null ? 1 : fadeoutData ["green"].f);
      float blue = (fadeoutData ["blue"] == null ? 1 : fadeoutData ["blue"].f);
      float duration = (fadeoutData ["duration"] == null ? 0.3f : fadeoutData ["duration"].f);
      duration = GetDialogDuration (duration);
      scenarioFadeImage.SetColor (new Color (red, green, blue));
      yield return StartCoroutine (WaitForFade (0f, 1f, duration, Ease.OutCubic));
    }

    // Shake
    if (groupData ["shake"] != null) {
      JSONObject shakeData = groupData ["shake"];
      // The shake length is read from the "shake" key inside the shake object, defaulting to 0.3
      // s; the strength, vibrato and randomness defaults are 35, 10 and 90.
      float duration = (shakeData ["shake"] == null ? 0.3f : shakeData ["shake"].f);
      float strength = (shakeData ["strength"] == null ? 35 : shakeData ["strength"].f);
      int vibrato = (shakeData ["vibrato"] == null ? 10 : (int)shakeData ["vibrato"].i);
      float randomness = (shakeData ["randomness"] == null ? 90 : shakeData ["randomness"].f);
      bool snapping = (shakeData ["snapping"] != null && shakeData ["snapping"].b == true);
      duration = GetDialogDuration (duration);
      contentContainer.DOShakePosition (duration, strength, vibrato, randomness, snapping);

      bool vibe = (shakeData ["vibe"] != null && shakeData ["vibe"].b == true);
      // Vibrates only when "vibe" is true and the device reports vibration support.
      if (vibe && SystemInfo.supportsVibration) {
        Handheld.Vibrate ();
      }
    }

    // Fadein
    if (groupData ["fadein"] != null) {
      JSONObject fadeinData = groupData ["fadein"];
      float red = (fadeinData ["red"] == null ? 1 : fadeinData ["red"].f);
      float green = (fadeinData ["green"] == null ? 1 : fadeinData ["green"].f);
      float blue = (fadeinData ["blue"] == null ? 1 : fadeinData ["blue"].f);
      float duration = (fadeinData ["duration"] == null ? 0.3f : fadeinData ["duration"].f);
      duration = GetDialogDuration (duration);
      scenarioFadeImage.SetColor (new Color (red, green, blue));
      // Reverses the fade-out: the overlay goes from opaque to transparent, with InCubic easing
      // instead of OutCubic.
      yield return StartCoroutine (WaitForFade (1f, 0f, duration, Ease.InCubic));
    }

    // Sleep
    if (groupData ["sleep"] != null) {
      // Waited through WaitForSleep, so pause stretches it but taps do not shorten it.
      float sleep = groupData ["sleep"].f;
      yield return StartCoroutine (WaitForSleep (sleep));
    }
  }

  /// <summary>
  /// Builds one group live. It aligns the group as in ContinueDialogGroup, animates an optional
  /// avatar, then plays each entry's sound effect before its text or sticker. An entry with neither
  /// only plays its sound.
  /// </summary>
  private IEnumerator CreateDialogGroup (JSONObject groupData)
  {
    if (groupData ["dialogs"] == null) {
      yield break;
    }

    string alignment = (groupData ["alignment"] == null ? null : groupData ["alignment"].str);

    GameObject group = Instantiate (this.dialogGroupPrefab);
    group.transform.SetParent (dialogsContainer, false);
    group.name = "DialogGroup";

    // Must be set before CreateAvatar, CreateDialog or CreateSticker run, because they animate
    // this group.
    lastDialogGroup = group.GetComponent<DialogGroup> ();
    Transform content = group.transform.Find ("Content");
    Transform dialogs = content.Find ("Dialogs");

    if (alignment == "left") {
      // グループ左寄せ
      group.GetComponent<HorizontalLayoutGroup> ().childAlignment = TextAnchor.UpperLeft;
      dialogs.GetComponent<VerticalLayoutGroup> ().childAlignment = TextAnchor.UpperLeft;
      content.GetComponent<RectTransform> ().pivot = new Vector2 (0, 1);

    } else if (alignment == "right") {
      // グループ右寄せ
      group.GetComponent<HorizontalLayoutGroup> ().childAlignment = TextAnchor.UpperRight;
      dialogs.GetComponent<VerticalLayoutGroup> ().childAlignment = TextAnchor.UpperRight;
      content.GetComponent<RectTransform> ().pivot = new Vector2 (1, 1);

    } else {
      // グループ中央寄せ
      group.GetComponent<HorizontalLayoutGroup> ().childAlignment = TextAnchor.UpperCenter;
      dialogs.GetComponent<VerticalLayoutGroup> ().childAlignment = TextAnchor.UpperCenter;
      content.GetComponent<RectTransform> ().pivot = new Vector2 (0.5f, 1);
    }

    Avatar avatar = null;
    if (groupData ["avatar"] != null) {
      yield return CreateAvatar (group.transform, content, groupData ["avatar"], alignment);
      // A coroutine cannot return a value, so the avatar is taken from lastAvatar, which
      // CreateAvatar sets last.
      avatar = lastAvatar;
    }

    bool isVoiceInOff = (groupData ["avatar"] == null);

    // Waits a frame after the avatar is added so the container height read next includes it.
    yield return null;

    currentHeight = dialogsContainer.GetComponent<RectTransform> ().sizeDelta.y;

    JSONObject dialogsData = groupData ["dialogs"];
    for (int i = 0; i < dialogsData.Count; i++) {

      yield return StartCoroutine (PlaySE (dialogsData [i] ["se"]));

      if (dialogsData [i] ["text"] != null) {
        yield return StartCoroutine (CreateDialog (dialogs, avatar, i, dialogsData [i], alignment, isVoiceInOff));

      } else if (dialogsData [i] ["sticker"] != null) {
        yield return StartCoroutine (CreateSticker (dialogs, avatar, i, dialogsData [i], alignment));
      }
    }

    // Adds twice the group's horizontal spacing to the running height once all entries are shown.
    currentHeight += group.GetComponent<HorizontalLayoutGroup>().spacing * 2f;
  }

  /// <summary>
  /// Scrolls the group by the avatar size first, then spawns and orders the avatar as in
  /// ContinueAvatar and applies the optional shake and fade data.
  /// </summary>
  private IEnumerator CreateAvatar (Transform parent, Transform content, JSONObject avatarData, string alignment)
  {
    string avatarType = avatarData ["type"].str;
    int avatarSize = (int)avatarData ["size"].n;
    bool reversed = (avatarData ["reversed"] != null && avatarData ["reversed"].b == true);
    string avatarName = (avatarData ["name"] == null ? null : avatarData ["name"].str);
    JSONObject shakeData = avatarData ["shake"];
    JSONObject fadeData = avatarData ["fade"];
    float duration = GetDialogDuration (0.3f);
    yield return lastDialogGroup.AnimateScroll (avatarSize, duration);

    GameObject avatarObject = Instantiate (this.avatarPrefab);
    avatarObject.transform.SetParent (parent, false);
    avatarObject.name = "Avatar";

    Avatar avatar = avatarObject.GetComponent<Avatar> ();
    avatar.Init (avatarType, "default", avatarSize, reversed, avatarName, fontSettings);
    avatar.Shake (shakeData);
    avatar.Fade (fadeData);

    // アバターの頭上限制御
    avatarMargin = 100 + avatarSize;

    if (alignment == "left") {
      // アバター左寄せ
      content.SetParent (null, false);
      content.SetParent (parent, false);

    } else if (alignment == "right") {
      // アバター右寄せ
      avatar.transform.SetParent (null, false);
      avatar.transform.SetParent (parent, false);
      avatar.GetComponent<RectTransform> ().pivot = new Vector2 (1, 1);
    }

    lastAvatar = avatar;
  }

  private IEnumerator CreateDialog (Transform parent, Avatar avatar, int i, JSONObject dialogData, string alignment, bool isVoiceInOff)
  {
    // The text starts with its tags removed and drawn fully transparent, so the bubble is sized
    // for the whole line before any character shows.
    string text = Invisible(dialogData ["text"].str.Replace ("@n", "\n"));
    string state = (dialogData ["state"] == null ? "default" : dialogData ["state"].str);
    string icon = (dialogData ["icon"] == null ? string.Empty : dialogData ["icon"].str);
    string textAlignment = (dialogData ["alignment"] == null ? (alignment != null && !alignment.Equals ("center") ? "left" : "center") : dialogData ["alignment"].str);
    JSONObject shakeData = dialogData ["shake"];
    JSONObject fadeData = dialogData ["fade"];

    float duration = GetDialogDuration (0.3f);
    // Grows the group by the measured text height before the bubble exists.
    yield return lastDialogGroup.ContentAddAnimate (Dialog.GetTextHeight (text, state, isVoiceInOff, fontSettings), duration);

    GameObject dialogObject = Instantiate (this.dialogPrefab);
    dialogObject.transform.SetParent (parent, false);
    dialogObject.name = "Dialog" + i;

    Dialog dialog = dialogObject.GetComponent<Dialog> ();
    dialog.Init (text, state, icon, alignment, textAlignment, isVoiceInOff, fontSettings);
    dialog.Shake (shakeData);
    dialog.Fade (fadeData);

    // ボイスと台詞の上限制御
    dialogMaxWidth = (!isVoiceInOff ? canvasWidth - avatarMargin : canvasWidth - margin);

    // 状態変更
    if (avatar != null) {
      string expression = (dialogData ["expression"] == null ? "default" : dialogData ["expression"].str);
      avatar.SetState (expression);
      lastAvatar = avatar;
    }

    if (lastAvatar != null && dialogData ["expression"] != null) {
      lastAvatar.SetState (dialogData ["expression"].str);
    }
    
    // The reveal uses the raw text with its rich-text tags, not the invisible copy, so tags apply
    // as characters appear.
    yield return StartCoroutine (AnimateDialog (dialog.gameObject, dialog.dialogText, dialogData ["text"].str.Replace ("@n", "\n"), textSpeed, textDelay));
    yield return StartCoroutine (PlaySE(dialogData["seLater"]));
    // The wait after a line is timed by dialogDelay; with userAutoPlay it ends on its own even in
    // interactive mode.
    yield return StartCoroutine (WaitForNextStep (GetDialogDuration (dialogDelay), userAutoPlay));
  }

  /// <summary>
  /// Like CreateDialog but for a sticker: scrolls by the sticker's height, spawns it, then waits.
  /// With no text, AnimateDialog only yields.
  /// </summary>
  private IEnumerator CreateSticker(Transform parent, Avatar avatar, int i, JSONObject dialogData, string alignment)
  {
    float duration = GetDialogDuration (0.3f);
    yield return lastDialogGroup.AnimateScroll (Sticker.StickerHeight(dialogData), duration);

    GameObject stickerObject = Instantiate (this.stickerPrefab);
    stickerObject.transform.SetParent (parent, false);
    stickerObject.name = "Sticker" + i;

    Sticker sticker = stickerObject.GetComponent<Sticker> ();
    sticker.Init (dialogData);
    sticker.Shake(dialogData["shake"]);
    sticker.Fade(dialogData["fade"]);

    if (alignment == "left") {
      // グループ左寄せ
      stickerObject.GetComponent<RectTransform> ().pivot = new Vector2 (0, 0);

    } else if (alignment == "right") {
      // グループ右寄せ
      stickerObject.GetComponent<RectTransform> ().pivot = new Vector2 (1, 0);

    } else {
      // グループ中央寄せ
      stickerObject.GetComponent<RectTransform> ().pivot = new Vector2 (0.5f, 0);
      stickerObject.GetComponent<HorizontalLayoutGroup> ().childForceExpandWidth = true;
      stickerObject.GetComponent<Image> ().color = new Color (1f, 1f, 1f, 0f);
    }

    // 状態変更
    if (avatar != null) {
      string expression = (dialogData ["expression"] == null ? "default" : dialogData ["expression"].str);
      avatar.SetState (expression);
      lastAvatar = avatar;
    }

    // アニメーション
    yield return StartCoroutine (AnimateDialog (stickerObject, null, null, 0.1f, 0.1f));
    currentHeight += stickerObject.GetComponent<RectTransform>().sizeDelta.y - 20;

    yield return StartCoroutine (PlaySE(dialogData["seLater"]));
    yield return StartCoroutine (WaitForNextStep (GetDialogDuration (dialogDelay), userAutoPlay));
  }

  /// <summary>
  /// Timer that only advances while not paused: t grows by deltaTime / duration, so 2 s at 60 fps
  /// takes about 120 frames. A zero duration ends after one frame.
  /// </summary>
  private IEnumerator WaitForSleep (float duration)
  {
    float t = 0;
    while (t <= 1.0f) {
      if (!userPause) {
        t += Time.deltaTime / duration;
      }
      yield return null;
    }

    // Drops any tap made during the sleep so it does not also end the next wait.
    userInteracted = false;
  }

  /// <summary>
  /// Set by outside input; any tap sets it, and waits clear it once they end.
  /// </summary>
  public bool userInteracted
  {
    get;
    set;
  }

  /// <summary>
  /// When true, interactive waits still end on their timer instead of waiting for a tap.
  /// </summary>
  public bool userAutoPlay {
    get;
    set;
  }

  /// <summary>
  /// Freezes WaitForSleep and WaitForNextStep, and their tap and skip checks, while true.
  /// </summary>
  public bool userPause {
    get;
    set;
  }

  /// <summary>
  /// When true, GenerateAllDialogs finishes the current group and then rebuilds the rest instantly.
  /// </summary>
  public bool forceContinue {
    get;
    set;
  }

  /// <summary>
  /// Waits between steps. When not interactive, the wait is timed and skip ends it. When
  /// interactive and not auto, the duration becomes infinite so t never grows, and only a tap or
  /// skip ends it. When interactive and auto, a tap can end the timed wait early.
  /// </summary>
  private IEnumerator WaitForNextStep (float duration, bool auto = false)
  {
    if (interactive) {
      if (!auto) {
        duration = float.PositiveInfinity;
      }
      // Clears older taps so only one made during this wait counts.
      userInteracted = false;
    }

    float t = 0;
    while (t <= 1.0f) {
      if (!userPause) {
        t += Time.deltaTime / duration;
        // Taps are ignored while groups are being cleared, and all checks are skipped while
        // paused.
        if (skip || (!resetting && interactive && userInteracted)) {
          break;
        }
      }
      yield return null;
    }

    userInteracted = false;
  }

  /// <summary>
  /// Tweens the fade overlay's alpha from a to b and waits for completion, then sets b again so the
  /// final value is exact.
  /// </summary>
  private IEnumerator WaitForFade (float a, float b, float duration, Ease ease)
  {
    scenarioFadeImage.SetAlpha (a);
    bool isComplete = false;
    DOTween.To (value => {
      scenarioFadeImage.SetAlpha (value);
    }, a, b, duration).SetEase (ease).OnComplete (() => {
      isComplete = true;
    });

    while (!isComplete) {
      yield return null;
    }

    scenarioFadeImage.SetAlpha(b);
  }

  /// <summary>
  /// Adds a tappable marker to the dialog list, with a default title used when none is given, and
  /// holds playback until its OnNext fires.
  /// </summary>
  private IEnumerator CreateClearScenario (JSONObject clearData)
  {
    bool onNext = false;
    string title = (clearData ["title"] == null 
                    ? "次へ" 
                    : clearData ["title"].str);

    ClearScenario clearScenario = Instantiate (this.clearScenarioPrefab).GetComponent<ClearScenario> ();
    clearScenario.transform.SetParent (dialogsContainer, false);
    clearScenario.name = "ClearScenario";
    clearScenario.Init (title);

    // OnNext Binding
    clearScenario.OnNext += delegate {
      onNext = true;
    };

    yield return clearScenario.AnimateScroll ();

    while (!onNext) {
      yield return null;
    }

    yield return null;
  }

  /// <summary>
  /// Fades the whole dialog list to transparent over 0.4 s, destroys every object with a
  /// DialogGroup beneath it, and restores full opacity. resetting stays true until then so taps
  /// cannot end a wait meanwhile.
  /// </summary>
  private IEnumerator ClearDialogGroups ()
  {
    resetting = true;
    CanvasGroup group = dialogsContainer.GetComponent<CanvasGroup> ();
    float duration = GetDialogDuration (0.4f);
    float t = 0;
    while (t <= 1.0f) {
      t += Time.deltaTime / duration;
      group.alpha = Mathf.Lerp (1, 0, t);
      yield return null;
    }

    DialogGroup[] dialogGroups = dialogsContainer.GetComponentsInChildren<DialogGroup> ();
    foreach (DialogGroup dialogGroup in dialogGroups) {
      Destroy (dialogGroup.gameObject);
    }

    // Destroy takes effect at the end of the frame, so the height is read one frame later.
    yield return null;

    currentHeight = dialogsContainer.GetComponent<RectTransform> ().sizeDelta.y;
    group.alpha = 1f;
    resetting = false;
  }

  /// <summary>
  /// Caps the bubble width and then reveals its text; with null text both steps return immediately.
  /// </summary>
  private IEnumerator AnimateDialog (GameObject dialog, Text text = null, string str = null, float speed = 0.1f, float delay = 0.1f)
  {
    yield return StartCoroutine (SetMaxWidth (dialog, text));

    yield return StartCoroutine (AnimateDialogText (text, str, speed, delay));
  }

  /// <summary>
  /// Hides the bubble for one frame so layout can size it. If it is wider than dialogMaxWidth (at
  /// least 20), it caps the text's preferred width: a 700-wide bubble with a 570 limit gets
  /// preferredWidth 570.
  /// </summary>
  private IEnumerator SetMaxWidth (GameObject dialog, Text text)
  {
    if (text == null) {
      yield break;
    }

    dialog.GetComponent<Image> ().enabled = false;
    yield return null;

    float maxWidth = Mathf.Max (dialogMaxWidth, 20f);
    float width = dialog.GetComponent<RectTransform> ().sizeDelta.x;
    if (width > maxWidth) {
      LayoutElement layoutElm = text.GetComponent<LayoutElement> ();
      layoutElm.preferredWidth = maxWidth;
    }

    dialog.GetComponent<Image> ().enabled = true;
  }

  /// <summary>
  /// Reveals str one character per speed seconds. When a frame lasts longer, the inner loop catches
  /// up several characters at once: a 0.1 s frame at 0.025 reveals four. Tags are passed over
  /// whole, so no half tag is ever shown.
  /// </summary>
  private IEnumerator AnimateDialogText (Text dialogText, string str, float speed, float delay)
  {
    if (dialogText == null) {
      yield break;
    }

    yield return new WaitForSeconds (GetDialogDuration (delay));

    // The first character appears immediately; each later one is due speed seconds after the one
    // before it.
    float textTime = Time.time;
    int progress = 0;
    List<string> tagKeys = new List<string> ();
    while (progress < str.Length) {
      while (textTime <= Time.time && progress < str.Length) {
        textTime += speed;
        // A closing tag pops the most recent open tag and jumps to its '>'; the increment below
        // then moves past it.
        if (progress + 2 < str.Length && str.Substring (progress, 2).Equals ("</")) {
          tagKeys.RemoveAt (tagKeys.Count - 1);
          progress = str.IndexOf ('>', progress);

        } else if (progress + 1 < str.Length && str.Substring (progress, 1).Equals ("<") && 0 <= str.IndexOf ('>', progress)) {
          // An opening tag (a '<' with a '>' after it) is skipped whole; its name (up to '=' or
          // '>') is pushed so it can be closed artificially while the text is still partial. For
          // "<color=#f00>", "color" is pushed.
          Match match = Regex.Match (str.Substring (progress), "<(.*?)(=|>)");
          if (match.Success) {
            tagKeys.Add (match.Groups [1].Value);
            progress = str.IndexOf ('>', progress);
          }
        }
        progress++;

        // For "<b>hi</b>", the second step shows "<b>h</b>" followed by a transparent "i", so the
        // open tag stays closed and the remaining text keeps its place.
        if (0 < tagKeys.Count) {
          dialogText.text = str.Substring (0, progress) + EndTags (tagKeys) + Invisible(str.Substring(progress));
        } else {
          dialogText.text = str.Substring (0, progress) + Invisible(str.Substring(progress));
        }
      }

      // A tap in interactive mode stops the reveal, and the full text is shown below.
      if (interactive && userInteracted) {
        break;
      }
      yield return null;
    }

    dialogText.text = str;
  }

  /// <summary>
  /// Strips every '&lt;' to the first '&gt;' after it; stops when either is absent. A '&gt;' before
  /// the first '&lt;' is kept as text.
  /// </summary>
  private string Plain (string raw)
  {
    while (true) {
      int tagStart = raw.IndexOf ('<');
      int tagEnd = raw.IndexOf ('>', tagStart + 1);
      if (0 <= tagStart && 0 <= tagEnd) {
        raw = raw.Remove (tagStart, tagEnd - tagStart + 1);
      } else {
        break;
      }
    }
    return raw;
  }

  /// <summary>
  /// Wraps the untagged text in a fully transparent colour tag, so hidden characters still take up
  /// their space in the layout.
  /// </summary>
  private string Invisible (string raw)
  {
    return "<color=#00000000>" + Plain (raw) + "</color>";
  }

  /// <summary>
  /// Closes the open tags innermost first: ["color", "b"] gives "&lt;/b&gt;&lt;/color&gt;". The
  /// list is reversed back because the caller keeps using it as its stack.
  /// </summary>
  private string EndTags (List<string> tags)
  {
    tags.Reverse ();
    var str = "</" + string.Join ("></", tags.ToArray ()) + ">";
    tags.Reverse ();
    return str;
  }

  /// <summary>
  /// Fraction of groups started: index 4 of 10 gives 4 / 9 ≈ 0.44; the last group gives 1, a lone
  /// group 0.
  /// </summary>
  public float ScenarioProgress ()
  {
    if (scenarioCount < 2) {
      return 0;
    }

    return (float)scenarioIndex / (scenarioCount - 1);
  }

  /// <summary>
  /// Distance the list has scrolled past one default canvas height: content y 500 with a 1334-high
  /// viewport gives |500 + 1334| - 1334 = 500.
  /// </summary>
  public float ContentOffset ()
  {
    RectTransform scrollRectTransform = dialogsScrollRect.GetComponent<RectTransform> ();
    RectTransform contentTransform = dialogsContainer.GetComponent<RectTransform> ();
    return Mathf.Abs (contentTransform.localPosition.y + scrollRectTransform.sizeDelta.y) - DefaultCanvasHeight;
  }

  /// <summary>
  /// While skipping, every duration becomes 0.001 s, so the timed loops and tweens above finish in
  /// about one frame without dividing by zero.
  /// </summary>
  private float GetDialogDuration (float duration)
  {
    return (skip ? 0.001f : duration);
  }
}
