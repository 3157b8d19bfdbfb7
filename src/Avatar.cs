/*
 * Shows a dialog character portrait with an optional name plate, and animates it in. Init finds
 * the Image, NameBG and NameText children, may mirror them, then applies size, sprite state and
 * name. Fade(JSONObject) lets the base class record the fade data and hides the graphics when an
 * alpha fade is requested. The parameterless Fade then plays the move, alpha and punch tweens
 * named in that same data.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Weltanix;


public class Avatar : DialogItem {

    private Image img;
    private Image nameBG;
    private Text nameText;

    private string avatarType;
    private string characterName;
    private string state;

    private int defaultFontsizeName = 14;


    /// <summary>
    /// Must run before SetState or Fade, because it fills the img, nameBG and nameText fields that
    /// they use.
    /// </summary>
    public void Init (string avatarType, string state, int size, bool reversed, string characterName, JSONObject fontSettings) {
        this.avatarType = avatarType;
        this.characterName = characterName;

        img = transform.Find("Image").GetComponent<Image>();
        nameBG = transform.FindChild("Image/NameBG").GetComponent<Image>();
        nameText = nameBG.transform.Find("NameText").GetComponent<Text>();

        if (reversed) {
            // A negative x scale mirrors the portrait horizontally, and with it every child,
            // including the name plate.
            img.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
        }

        SetSize(size);
        SetState(state);
        SetName(characterName, fontSettings, reversed);
    }

    private void SetSize (int size) {
        // Keeps the layout size between 60 and 512, so 40 becomes 60 and 600 becomes 512; width
        // and height are always equal.
        size = Mathf.Clamp(size, 60, 512);
        var lp = GetComponent<LayoutElement>();
        lp.preferredWidth = size;
        lp.preferredHeight = size;
    }

    public void SetState (string state) {
        // Asking again for the current state does nothing, so the sprite is not looked up again.
        if (state == this.state) {
            return;
        }
        var type = avatarType;
        // A sprite for the state wins over one named for the bare type, then the type's default is
        // tried.
        var sprite = DefaultDataAsset.GetSprite(type + "-" + state);
        if (sprite == null) {
            sprite = DefaultDataAsset.GetSprite(type);
        }
        if (sprite == null) {
            sprite = DefaultDataAsset.GetSprite(type + "-default");
        }
        if (sprite == null) {
            // The state is not stored on this path, so a later call with the same state tries the
            // lookup again.
            Debug.LogError("Images/Avatars/"+type + " was not found in resources folder.");
            return;
        }
        this.img.sprite = sprite;
        // The state is recorded only after a sprite has been applied.
        this.state = state;
    }

    private void SetName(string characterName, JSONObject fontSettings, bool reversed) {
        if (string.IsNullOrEmpty(characterName)) {
            nameBG.gameObject.SetActive(false);
        } else {
            // 左右反転
            if (reversed) {
                // NameBG sits under Image, which is already mirrored, so flipping it again cancels
                // the mirror and the name reads normally.
                nameBG.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
            }
            // セリフ:名前
            nameText.text = characterName;

            // セリフ:名前フォント
            var size = fontSettings != null && fontSettings["name"] != null && fontSettings["name"]["size"] != null ? (int)fontSettings["name"]["size"].n : defaultFontsizeName;
            nameText.fontSize = size;
            nameText.resizeTextMaxSize = size;
            // Pushes the text's bottom edge below its parent by 0.7 of the font size: with size
            // 14, the offset is -9.8.
            nameText.GetComponent<RectTransform>().offsetMin = new Vector2(0, -size * 0.7f);
        }
    }

    public override void Fade (JSONObject fadeData) {
        base.Fade(fadeData);
        if (this.fadeData == null) {
            return;
        }

        // When an alpha fade is present, image, plate and text start fully transparent so the
        // tween can raise them from 0.
        if (this.fadeData["alpha"] != null) {
            img.SetAlpha(0.0f);
            nameBG.SetAlpha(0.0f);
            nameText.SetAlpha(0.0f);            
        }
    }

    protected override void Fade() {
        base.Fade();

        if (fadeData == null) {
            return;
        }
        
        if (fadeData["move"] != null) {
            // A move value of 0 falls back to 0.4 seconds; alpha and punch below use the same
            // rule.
            var time = fadeData["move"].f != 0 ? fadeData["move"].f : 0.4f;
            var pos = img.transform.localPosition.x;
            img.transform.SetLocalPositionX(0.0f);
            // The image jumps to x 0 and eases back to where it was: if it sat at x 120, it slides
            // from 0 to 120.
            img.transform.DOLocalMoveX(pos, time, false).SetEase(Ease.OutCubic);
        }
        
        if (fadeData["alpha"] != null) { 
            var duration = fadeData["alpha"].f != 0 ? fadeData["alpha"].f : 0.4f;
            img.DOAlpha(0.0f, 1.0f, duration);
            nameBG.DOAlpha(0.0f, 1.0f, duration);
            nameText.DOAlpha(0.0f, 1.0f, duration);
        }
        
        if (fadeData["punch"] != null) {
            var duration = fadeData["punch"].f != 0 ? fadeData["punch"].f : 0.4f;
            // Punches the scale by 0.2 on each axis with 3 vibrations and elasticity 1, then
            // settles back.
            img.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), duration, 3, 1f);
        }
    }
}
