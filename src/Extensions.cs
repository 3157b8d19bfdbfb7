/*
 * Three static helper classes. The first reads loosely typed JSON dictionaries into typed values,
 * with each typed getter built on GetObject. The second picks the element with the largest or
 * smallest key. The third adjusts colour, alpha and single transform axes in place, starts alpha
 * tweens and compares audio clips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Reading server JSON (MiniJSON dictionaries): a missing key, or a null dictionary, gives 0, null or
/// false. Numbers may come as long, double or numeric strings.
/// </summary>
public static class DictionaryExtensions
{
	public static object GetObject(this IDictionary dic, string key)
	{
		// A key that is present but holds null also gives null, so callers cannot tell it apart
		// from a missing key.
		return dic != null && key != null && dic.Contains(key) ? dic[key] : null;
	}

	public static int GetInt(this IDictionary dic, string key)
	{
		object v = dic.GetObject(key);
		double d;
		// A string is parsed as a double and then truncated, so "12.7" gives 12; a string that
		// does not parse gives 0.
		if (v is string) return double.TryParse((string)v, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
		// Convert.ToInt32 rounds doubles to the nearest even integer (2.5 gives 2, 3.5 gives 4)
		// and throws OverflowException past the int range; null, lists and dictionaries are not
		// IConvertible and give 0.
		return v is IConvertible ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : 0;
	}

	public static string GetString(this IDictionary dic, string key)
	{
		object v = dic.GetObject(key);
		return v == null ? null : Convert.ToString(v, CultureInfo.InvariantCulture);
	}

	public static bool GetBool(this IDictionary dic, string key)
	{
		object v = dic.GetObject(key);
		// Anything that is not a bool goes through GetInt, so 1 and "1" are true, while "0.5"
		// truncates to 0 and is false; "true" as a string fails to parse and is also false.
		return v is bool ? (bool)v : dic.GetInt(key) != 0;
	}

	public static DateTime GetDateTime(this IDictionary dic, string key)
	{
		DateTime dt;
		// When the value is missing or does not parse, TryParse leaves dt at default(DateTime),
		// which is DateTime.MinValue.
		DateTime.TryParse(dic.GetString(key), CultureInfo.InvariantCulture, DateTimeStyles.None, out dt);
		return dt;
	}

	public static IDictionary GetDictionary(this IDictionary dic, string key)
	{
		return dic.GetObject(key) as IDictionary;
	}

	public static List<IDictionary> GetDictionaryList(this IDictionary dic, string key)
	{
		var list = dic.GetObject(key) as IEnumerable;
		// Elements that are not dictionaries become null entries, so the list keeps the length and
		// positions of the source.
		return list == null ? null : list.Cast<object>().Select(x => x as IDictionary).ToList();
	}

	public static List<string> GetStringList(this IDictionary dic, string key)
	{
		var list = dic.GetObject(key) as IEnumerable;
		// A string is itself an IEnumerable of chars, so it is excluded here rather than being
		// split into one entry per character.
		return list == null || list is string ? null : list.Cast<object>().Select(x => x == null ? null : Convert.ToString(x, CultureInfo.InvariantCulture)).ToList();
	}

	public static string ToJsonString(this IDictionary dic)
	{
		return MiniJSON.Json.Serialize(dic);
	}

	public static string ToQueryString(this IDictionary dic)
	{
		var parts = new List<string>();
		// Keys and values are both percent-escaped; a null value is written as "key=" with nothing
		// after it.
		foreach (DictionaryEntry e in dic)
			parts.Add(Uri.EscapeDataString(e.Key.ToString()) + "=" + Uri.EscapeDataString(Convert.ToString(e.Value, CultureInfo.InvariantCulture) ?? ""));
		return string.Join("&", parts.ToArray());
	}
}

/// <summary>
/// The element with the largest or smallest key, or default for an empty list.
/// </summary>
public static class ListExtensions
{
	public static T FindMax<T, TKey>(this IEnumerable<T> list, Func<T, TKey> key)
	{
		// OrderByDescending is stable, so among equal keys the first element in the source wins;
		// an empty list gives default(T).
		return list.OrderByDescending(key).FirstOrDefault();
	}

	public static T FindMin<T, TKey>(this IEnumerable<T> list, Func<T, TKey> key)
	{
		// As with FindMax, ties go to the earliest element, and an empty list gives default(T).
		return list.OrderBy(key).FirstOrDefault();
	}
}

/// <summary>
/// Small helpers on engine types: alpha and colour of UI graphics, alpha tweens from a start value,
/// single-axis transform setters.
/// </summary>
public static class UnityExtensions
{
	public static float GetAlpha(this Graphic g)
	{
		return g.color.a;
	}

	public static void SetAlpha(this Graphic g, float a)
	{
		Color c = g.color;
		c.a = a;
		g.color = c;
	}

	/// <summary>Sets red, green and blue, keeping the alpha.</summary>
	public static void SetColor(this Image img, Color color)
	{
		// Only red, green and blue come from color, so any fade already applied through alpha
		// survives the colour change.
		img.color = new Color(color.r, color.g, color.b, img.color.a);
	}

	public static Tweener DOAlpha(this Graphic g, float from, float to, float duration)
	{
		// The start alpha is set at once so the graphic shows it immediately, not only on the
		// tween's first update.
		g.SetAlpha(from);
		return DOTween.To(a => g.SetAlpha(a), from, to, duration);
	}

	public static Tweener DOAlpha(this CanvasGroup cg, float from, float to, float duration)
	{
		// The start alpha is set at once so the group shows it immediately, not only on the
		// tween's first update.
		cg.alpha = from;
		return DOTween.To(a => cg.alpha = a, from, to, duration);
	}

	public static void SetLocalPositionX(this Transform t, float x)
	{
		Vector3 p = t.localPosition;
		p.x = x;
		t.localPosition = p;
	}

	public static void SetLocalPositionY(this Transform t, float y)
	{
		Vector3 p = t.localPosition;
		p.y = y;
		t.localPosition = p;
	}

	public static void SetLocalRotationZ(this Transform t, float z)
	{
		Vector3 e = t.localEulerAngles;
		e.z = z;
		t.localEulerAngles = e;
	}

	public static void SetLocalScale(this Transform t, float x, float y, float z)
	{
		t.localScale = new Vector3(x, y, z);
	}

	/// <summary>Same clip, or two clips of the same name; two nulls are equal.</summary>
	public static bool EqualsAudioClip(this AudioClip a, AudioClip b)
	{
		// If exactly one clip is null the result is false; if both are null it is true.
		if (a == null || b == null) return a == null && b == null;
		// Two distinct clips that share a name count as equal.
		return a == b || a.name == b.name;
	}

	public static T LoadAssetFirst<T>(this AssetBundle ab) where T : UnityEngine.Object
	{
		// A bundle with no asset of type T gives null.
		return ab.LoadAllAssets<T>().FirstOrDefault();
	}
}
