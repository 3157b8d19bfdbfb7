using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Put on a prefab in a bundle: while enabled, its assets can be found by name from anywhere.
/// </summary>
public class DefaultDataAsset<T> : MonoBehaviour where T : Object
{
	static List<DefaultDataAsset<T>> enabledAssets = new List<DefaultDataAsset<T>>();

	public List<T> assets = new List<T>();

	protected virtual void OnEnable()
	{
		enabledAssets.Add(this);
	}

	protected virtual void OnDestroy()
	{
		enabledAssets.Remove(this);
	}

	A Get<A>(string name) where A : Object
	{
		foreach (T asset in assets)
		{
			if (asset is A && asset.name == name)
			{
				return asset as A;
			}
		}
		return null;
	}

	/// <summary>This asset's own sprite named name, or null.</summary>
	public Sprite LoadSprite(string name)
	{
		return Get<Sprite>(name);
	}

	/// <summary>The first asset of type A named name in the enabled instances, or null.</summary>
	public static A Find<A>(string name) where A : Object
	{
		foreach (DefaultDataAsset<T> data in enabledAssets)
		{
			A asset = data.Get<A>(name);
			if (asset != null)
			{
				return asset;
			}
		}
		return null;
	}

	public static Sprite GetSprite(string name)
	{
		return Find<Sprite>(name);
	}

	public static AudioClip GetAudioClip(string name)
	{
		return Find<AudioClip>(name);
	}
}

public class DefaultDataAsset : DefaultDataAsset<Object>
{
}
