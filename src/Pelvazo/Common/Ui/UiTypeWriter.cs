/*
 * Reveals the text of the attached Text component one step at a time, starting after textDelay and
 * advancing one step every textSpeed seconds. A rich-text tag is passed over in a single step.
 * Open tags are closed after the shown part. The unrevealed rest keeps its place but has its tags
 * removed and is wrapped in a transparent color tag. OnFinished is invoked once the full original
 * string is restored.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.Collections.Generic;

namespace Pelvazo.Common.Ui
{
	[RequireComponent (typeof (Text))]
	public class UiTypeWriter : MonoBehaviour
	{
		[Tooltip("Dialog text animation speed")]
		public float textSpeed = 0.025f;
		
		[Tooltip("Dialog text delay time")]
		public float textDelay = 0.1f;

		public bool isPlayAwake = false;
		
		public Action OnFinished;

		private Coroutine coroutine;

		void Start ()
		{
			if(isPlayAwake)
			{
				TypeText();
			}
		}
		
		public void TypeText()
		{
			if(coroutine != null)
			{
				// Stopping the earlier coroutine keeps two runs from writing the same Text.
				StopCoroutine(coroutine);
				coroutine = null;
			}

			Text dialogText = GetComponent<Text>();
			coroutine = StartCoroutine(AnimateTypeText(dialogText, dialogText.text, textSpeed, textDelay));
		}
		
		private IEnumerator AnimateTypeText(Text dialogText, string str, float speed, float delay)
		{
			yield return new WaitForSeconds(delay);
			float textTime = Time.time;
			int progress = 0;
			List<string> tagKeys = new List<string>();
			while(progress < str.Length)
			{
				// The inner loop catches up after slow frames: a 0.1 s frame at 0.025 s per step
				// reveals about four characters in that frame.
				while (textTime <= Time.time && progress < str.Length) {
					textTime += speed;
					// For a closing tag, the innermost open name is dropped and progress jumps to
					// the tag's '>', so the whole tag appears in one step.
					if( progress+2<str.Length && str.Substring(progress, 2).Equals("</") ){
						//終了タグ
						tagKeys.RemoveAt(tagKeys.Count-1);
						progress = str.IndexOf('>', progress);
					}else if( progress+1<str.Length && str.Substring(progress, 1).Equals("<") ){
						//開始タグ
						Match m = Regex.Match(str.Substring(progress), "<(.*?)(=|>)");
						if (m.Success) {
							tagKeys.Add(m.Groups[1].Value);
							progress = str.IndexOf('>', progress);
						}
					}
					// progress now points just past the current character or tag, and the shown
					// part is str up to that index.
					progress ++;
					if (0 < tagKeys.Count) {
						dialogText.text = str.Substring (0, progress) + EndTags (tagKeys) + Invisible (str.Substring(progress));
					} else { 
						dialogText.text = str.Substring (0, progress) + Invisible (str.Substring (progress));
					}
				}
				yield return null;
			}
			dialogText.text = str;
			if(OnFinished != null)
			{
				OnFinished.Invoke();
			}
		}
		
		//渡されたタグを閉じるテキストを返す
		private string EndTags(List<string> tags){
			// Reversing closes the innermost tag first, so [b, color] gives "</color></b>".
			// Reversing back restores the order that the closing-tag branch needs when it removes
			// the last entry.
			tags.Reverse ();
			string ret = "</" + string.Join ("></", tags.ToArray ()) + ">";
			tags.Reverse ();
			return ret;
		}
		
		//タグを取り除いた文字列を返す
		private string Plain(string raw){
			for (;;) {
				// Each pass removes from the first '<' through the first '>': "a<b>c</b>" becomes
				// "ac</b>", then "ac".
				int st = raw.IndexOf ('<');
				int en = raw.IndexOf ('>');
				if (0 <= st && 0 <= en) {
					raw = raw.Remove (st, en - st + 1);
				} else {
					break;
				}
			}
			return raw;
		}

		//タグを取り除いた文字列をtranceparentにした文字列を返す
		private string Invisible(string raw){
			// #00000000 is black with zero alpha.
			return "<color=#00000000>" + Plain (raw) + "</color>";
		}
	}
}
