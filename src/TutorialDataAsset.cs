using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A tutorial in bundle "tutorial" (asset "tutorial_&lt;key&gt;"): its title image, its pages
/// (thumbnail and text, "@n" = new line) and the sprites they name.
/// </summary>
public class TutorialDataAsset : MonoBehaviour
{
	[Serializable]
	public class Page
	{
		public string thumbnail;
		public string text;
	}

	public string title;
	public List<Page> dialogs = new List<Page>();
	public List<Sprite> sprites = new List<Sprite>();

	/// <summary>{title, dialogs:[{thumbnail, text}]}, as TutorialDialog reads it.</summary>
	public JSONObject json
	{
		get { return new JSONObject(JsonUtility.ToJson(this)); }
	}

	/// <summary>This tutorial's own sprite of that name, or null.</summary>
	public Sprite GetLocalSprite(string name)
	{
		return sprites.Find(s => s != null && s.name == name);
	}
}
