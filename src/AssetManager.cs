using UnityEngine;

/// <summary>
/// Named prefabs and sprites of the enabled DefaultDataAssets (the scenario's stickers); null when absent.
/// </summary>
public static class AssetManager
{
	public static GameObject GetPrefab(string name)
	{
		return DefaultDataAsset.Find<GameObject>(name);
	}

	public static Sprite GetSprite(string name)
	{
		return DefaultDataAsset.GetSprite(name);
	}
}
