/*
 * Wrappers that let Unity's serializer handle a list or a dictionary. The list form keeps the list
 * itself as a serialized field. The dictionary form copies keys and values into two parallel lists
 * before serialization and rebuilds the dictionary from them after deserialization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シリアライズ対応のリストクラス.
/// </summary>
[Serializable]
public class Serialization<T>
{
	[SerializeField]
	private List<T> target;

	public Serialization(List<T> target)
	{
		this.target = target;
	}

	public List<T> ToList()
	{
		return target;
	}
}

/// <summary>
/// シリアライズ対応の辞書クラス.
/// </summary>
[Serializable]
public class Serialization<TKey, TValue> : ISerializationCallbackReceiver
{
	[SerializeField]
	private List<TKey> keys;

	[SerializeField]
	private List<TValue> values;

	private Dictionary<TKey, TValue> target;

	public Serialization(Dictionary<TKey, TValue> target)
	{
		this.target = target;
	}

	public Dictionary<TKey, TValue> ToDictionary()
	{
		return target;
	}

	/// <summary>
	/// シリアライズ前、辞書からリストへの変換を行う.
	/// </summary>
	public void OnBeforeSerialize()
	{
		// A Dictionary enumerates Keys and Values in matching order, so index i in the two lists
		// forms one pair.
		keys = new List<TKey>(target.Keys);
		values = new List<TValue>(target.Values);
	}

	/// <summary>
	/// デシリアライズ後、リストから辞書への変換を行う.
	/// </summary>
	public void OnAfterDeserialize()
	{
		// Pairs beyond the shorter list are dropped, so 3 keys and 2 values rebuild a 2-entry
		// dictionary; Add throws on a repeated key.
		int count = Math.Min(keys.Count, values.Count);
		target = new Dictionary<TKey, TValue>(count);
		for (int i = 0; i < count; ++i)
		{
			target.Add(keys[i], values[i]);
		}
	}
}
