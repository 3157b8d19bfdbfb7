/*
 * Builds a speech balloon from text, a state, an icon name and alignment, choosing the balloon and
 * icon sprites by name from the assigned arrays and sizing the layout from them. Init must run
 * first, because it stores the text and flags that SetState reads, finds the Image and Text, and
 * sets the font size and mirroring before calling SetState and SetIcon. Line counting strips
 * angle-bracket tags and wraps at a fixed character count. The static GetTextHeight reuses that
 * count and the same margin table to estimate a balloon's height without an instance.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using UniLinq;

public class Dialog : DialogItem {
	public Image img = null;
	public Text dialogText = null;
	public Image imgIcon = null;
	public Sprite[] balloons = null;
	public Sprite[] icons = null;

	bool isReverse = false;
	string text;
	bool isVoiceInOff;
	bool isStateNone;
	string alignment;
	
	static int maxLineCount = 3;
	static int lineCharacterCount = 12;
	static int defaultFontsizeDialog = 12;
	static int defaultFontsizeDescription = 14;
	static float oneLinesHeightAverage = 1.8967019f;
	
	public void Init(string text, string state, string icon, string alignment, string textAlignment, bool isVoiceInOff, JSONObject fontSettings) {
		this.text = text;
		this.isVoiceInOff = isVoiceInOff;
		// True only for the exact string "none"; a null state leaves it false.
		this.isStateNone = (state != null && state.Equals("none"));
		this.alignment = alignment;
		
		img = GetComponent<Image>();
		
		dialogText = transform.Find("Text").GetComponent<Text>();
		dialogText.text = text;
		dialogText.color = isVoiceInOff ? Color.black : Color.black;
		
		Shadow shadow = dialogText.GetComponent<Shadow>();
		Outline outline = dialogText.GetComponent<Outline>();
		if (isVoiceInOff) {
			shadow.enabled = true;
			outline.enabled = true;
		} else {
			shadow.enabled = false;
			outline.enabled = false;
		}

		if (isVoiceInOff) {
			// The description size applies when isVoiceInOff and the dialog size otherwise; a
			// missing key falls back to 14 or 12, and the cast truncates, so 13.7 becomes 13.
			dialogText.fontSize = 
				(fontSettings != null &&
				 fontSettings["description"] != null && 
				 fontSettings["description"]["size"] != null )
					? (int) fontSettings["description"]["size"].n
						: defaultFontsizeDescription;
		} else {
			dialogText.fontSize =
				(fontSettings != null &&
				 fontSettings["dialog"] != null && 
				 fontSettings["dialog"]["size"] != null )
					? (int) fontSettings["dialog"]["size"].n 
						: defaultFontsizeDialog;
		}
		img.color = new Color(1f, 1f, 1f, 1f);
	
		// The Text is a child of this object, so flipping it a second time undoes the balloon's
		// mirror and keeps the text readable.
		if (alignment == "right") {
			isReverse = true;
			img.transform.localScale = new Vector3(-1, 1, 1);
			imgIcon.transform.localScale = new Vector3(-1, 1, 1);
			dialogText.transform.localScale = new Vector3(-1, 1, 1);
		}

		if (textAlignment == "left") {
			dialogText.alignment = TextAnchor.MiddleLeft;
		} else if (textAlignment == "right") {
			dialogText.alignment = TextAnchor.MiddleRight;
		} else {
			dialogText.alignment = TextAnchor.MiddleCenter;
		}
		
		SetState(state);
		SetIcon(icon);
	}

	protected override void FixedPosition() {
		base.FixedPosition();

		// corners[2] is the top-right world corner of this rect. The icon is moved there, then
		// shifted left and down by half its sprite size, and the x shift becomes +half width when
		// mirrored.
		if (imgIcon.IsActive()) {
			RectTransform img = GetComponent<RectTransform>();
			
			Vector3[] corners = new Vector3[4];
			img.GetWorldCorners(corners);
			Vector3 pos = corners[2];
			imgIcon.transform.position = pos;
			pos = imgIcon.transform.localPosition;
			pos.x += - (imgIcon.sprite.rect.width * 0.5f);
			pos.y += - (imgIcon.sprite.rect.height * 0.5f);
			if (this.isReverse) {
				pos.x += imgIcon.sprite.rect.width;
			}
			imgIcon.transform.localPosition = pos;
			
			// The balloon's current height is locked and the layout group is turned off, so the
			// icon reparented below is not arranged as a group item; SetAsFirstSibling draws it
			// behind the other children.
			LayoutElement layoutElement = this.img.GetComponent<LayoutElement>();
			layoutElement.preferredHeight = img.sizeDelta.y;
			
			HorizontalLayoutGroup group = this.img.GetComponent<HorizontalLayoutGroup>();
			group.enabled = false;
			
			imgIcon.transform.parent.SetParent(this.img.transform);
			imgIcon.transform.parent.SetAsFirstSibling();
		}
	}
	
	public void SetState(string state) {
		// Reads this.text, so Init must have set it. Empty text counts 0 lines and still maps to
		// "01".
		int lineCount = BalloonLineCount(Plain(text));
		string strLineCount = Mathf.Clamp(lineCount, 1, maxLineCount).ToString("00");
		// Names are tried in order: the fixed name, then balloonNN-state, then balloonNN-default.
		// The first sprite with a matching name wins.
		string file = !isStateNone ? (!isVoiceInOff ? "balloon" + strLineCount : "balloon-isvoiceinoff") : "balloon-none";
		
		Sprite sprite = balloons.Where(s => s.name == file).FirstOrDefault();
		if (sprite == null) {
			file = "balloon" + strLineCount + "-"+state;
			sprite = balloons.Where(s => s.name == file).FirstOrDefault();	
		}
		if (sprite == null) {
			file = "balloon" + strLineCount + "-default";
			sprite = balloons.Where(s => s.name == file).FirstOrDefault();
		}
		if (sprite == null) {
			Debug.LogError("Images/Dialog/balloon" + strLineCount + " was not found in resources folder.");
		} else {
			LayoutElement layout = this.img.GetComponent<LayoutElement>();
			// Voice-in-off balloons span the default canvas width; others take the sprite's width.
			layout.preferredWidth = !isVoiceInOff ? sprite.rect.width : DialogSeq.DefaultCanvasWidth;
			
			HorizontalLayoutGroup group = this.img.GetComponent<HorizontalLayoutGroup>();
			// Padding is keyed by the name that matched, so a plain name such as "balloon02" gets
			// zero padding from the table.
			group.padding = balloonMargin(file, dialogText.fontSize, isReverse);
			
			this.img.sprite = sprite;

			// Sliced only at the maximum; BalloonLineCount never returns more than 3.
			if (maxLineCount == lineCount) {
				this.img.type = Image.Type.Sliced;
			}
		}
	}

	public void SetIcon(string icon) {
		// A null or empty name hides the icon instead of looking one up.
		if (string.IsNullOrEmpty(icon)) {
			imgIcon.gameObject.SetActive(false);
			
		} else {
			string file = "icon-"+icon;
			
			Sprite sprite = icons.Where(s => s.name == file).FirstOrDefault();
			if (sprite == null) {
				imgIcon.gameObject.SetActive(false);
				Debug.LogError("Icon:\"" + file + "\" was not found in AssetBundle.");
				return;
			}

			imgIcon.gameObject.SetActive(true);
			imgIcon.sprite = sprite;

			LayoutElement layout = this.imgIcon.GetComponent<LayoutElement>();
			layout.preferredWidth = sprite.rect.width;
			layout.preferredHeight = sprite.rect.height;
		}
	}
	
	/// <summary>
	/// Each pass consumes up to 12 characters, or only up to and including the first newline among
	/// them, and counting stops after 3 passes.
	/// </summary>
	static int BalloonLineCount(string raw) {
		int lineCount = 0;
		for (; lineCount < maxLineCount && 0 < raw.Length; lineCount++) {
			int lineLength = Mathf.Min(raw.Length, lineCharacterCount);
			int index = raw.Substring(0, lineLength).IndexOf('\n');
			raw = raw.Remove(0, (0 > index) ? lineLength : index + 1);
		}
		return lineCount;
	}

	/// <summary>
	/// Same wrapping with no cap. For "Hello\nWorld and more text", the first pass removes
	/// "Hello\n", the second "World and mo" and the third "re text", giving 3.
	/// </summary>
	public static int LineCount(string raw) {
		raw = Plain(raw);
		int lineCount = 0;
		for (; 0 < raw.Length; lineCount++) {
			int lineLength = Mathf.Min(raw.Length, lineCharacterCount);
			int index = raw.Substring(0, lineLength).IndexOf('\n');
			raw = raw.Remove(0, (0 > index) ? lineLength : index + 1);
		}
		return lineCount;
	}

	/// <summary>
	/// Removes each span from '&lt;' to the next '&gt;', so "&lt;b&gt;Hi&lt;/b&gt;" becomes "Hi". A
	/// '&lt;' with no later '&gt;' ends the loop and stays in the text.
	/// </summary>
	public static string Plain(string raw) {
		while (true) {
			int tagStart = raw.IndexOf('<');
			int tagEnd = (0 <= tagStart) ? raw.IndexOf('>', tagStart) : -1;
			if (0 <= tagStart && 0 <= tagEnd) {
				raw = raw.Remove(tagStart, tagEnd - tagStart + 1);
			} else {
				break;
			}
		}
		return raw;
	}

	public static float GetTextHeight(string raw, string state, bool isVoiceInOff, JSONObject fontSettings) {
		int fontSize = defaultFontsizeDialog;
		if (isVoiceInOff) {
			// Same font rule as Init, so the estimate matches the size a live balloon would use.
			fontSize =
				(fontSettings != null &&
				 fontSettings["description"] != null && 
				 fontSettings["description"]["size"] != null)
					? (int) fontSettings["description"]["size"].n
						: defaultFontsizeDescription;
		} else {
			fontSize = 
				(fontSettings != null &&
				 fontSettings["dialog"] != null && 
				 fontSettings["dialog"]["size"] != null )
					? (int) fontSettings["dialog"]["size"].n
						: defaultFontsizeDialog;
		}
		
		int lineCount = BalloonLineCount(Plain(raw));
		string strLineCount = Mathf.Clamp(lineCount, 1, maxLineCount).ToString("00");
		// The key comes straight from the state, so a state with no table entry adds no margin.
		string file = "balloon"+strLineCount + "-"+state;
		
		RectOffset bMargin = balloonMargin(file, fontSize);
		// For fontSize 12 and 2 lines: 12*2*0.97*1.8967019 ≈ 44.16, plus 1 gives 45.16. With
		// balloon02-default padding of 10 top and 0 bottom, the result is about 55.16. LineCount
		// here is uncapped, while the margin key is clamped to 3.
		float textHeight = fontSize * (LineCount(raw) * 0.97f * oneLinesHeightAverage) + 1;
		return textHeight + bMargin.top + bMargin.bottom;
	}
	
	public static RectOffset balloonMargin(string balloon, int fontSize, bool isReverse) {
		return balloonMargin(balloon, fontSize);
	}

	/// <summary>
	/// RectOffset order is left, right, top, bottom. Most top values add fontSize*0.9 truncated,
	/// for example 10 at size 12, and unknown names give all zeros.
	/// </summary>
	public static RectOffset balloonMargin(string balloon, int fontSize) {
		switch (balloon) {
		case "balloon-isvoiceinoff": 	return new RectOffset(0, 0, 17, -17);
			
		case "balloon01-default":		return new RectOffset(43, 21, 10 + (int)(fontSize * 0.9f ), 10);
		case "balloon01-loud":			return new RectOffset(43, 31, 0 + (int)(fontSize * 0.9f ), 0);
		case "balloon01-thinking":		return new RectOffset(43, 41, 27 + (int)(fontSize * 0.9f ), 0);

		case "balloon02-default":		return new RectOffset(43, 21, 0 + (int)(fontSize * 0.9f ), 0);
		case "balloon02-loud":			return new RectOffset(43, 41, 0 + (int)(fontSize * 0.9f ), 0);
		case "balloon02-thinking":		return new RectOffset(43, 31, 20 + (int)(fontSize * 0.9f ), 0);

		case "balloon03-default": 		return new RectOffset(43, 21, 20 + (int)(fontSize * 0.9f ), 20);
		case "balloon03-loud": 			return new RectOffset(43, 41, 40 + (int)(fontSize * 0.9f ), 40);
		case "balloon03-thinking": 		return new RectOffset(53, 31, 20 + (int)(fontSize * 0.9f ), 20);
		} 
		return new RectOffset(0,0,0,0);
	}
	
	/// <summary>
	/// Starts balloon, text and icon at alpha 0 when an alpha entry exists, so the parameterless
	/// Fade can tween them up to 1.
	/// </summary>
	public override void Fade(JSONObject fadeData) {
		base.Fade(fadeData);
		
		if (this.fadeData == null) { return; }
		
		if (this.fadeData["alpha"] != null) {
			img.SetAlpha(0);
			dialogText.SetAlpha(0);
			imgIcon.SetAlpha(0);
		}
	}
	
	protected override void Fade() {
		base.Fade();
		
		if (this.fadeData == null) { return; }
		
		if (this.fadeData["alpha"] != null) {
			// A zero or non-numeric value falls back to 0.4 seconds, and each tween starts after a
			// 0.1 second delay.
			float duration = (this.fadeData["alpha"].f != 0) ? this.fadeData["alpha"].f : 0.4f;
			img.DOAlpha(0, 1, duration).SetDelay(0.1f);
			dialogText.DOAlpha(0, 1, duration).SetDelay(0.1f);
			imgIcon.DOAlpha(0, 1, duration).SetDelay(0.1f);
		}
		
		if (this.fadeData["punch"] != null) {
			float duration = (this.fadeData["punch"].f != 0) ? this.fadeData["punch"].f : 0.4f;
			// Centered balloons (also those of groups without alignment) are never punched.
			if (this.alignment != null && !this.alignment.Equals("center")) {
				// Punches scale by 0.2 on each axis with 3 vibrations and elasticity 1.
				this.img.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), duration, 3, 1f);
			}
		}
	}
}
