// Stand-in for UnityEngine.JsonUtility with Unity's rules: public and [SerializeField] fields (not static,
// readonly or [NonSerialized]), enums as integers, arrays and List<T>, nested [Serializable] classes and
// structs, null strings/lists/classes written as ""/[]/{...}; ISerializationCallbackReceiver is called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static string ToJson(object obj) { return ToJson(obj, false); }
		public static string ToJson(object obj, bool prettyPrint)
		{
			if (obj == null) return "";
			var ms = new MemoryStream();
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				WriteObject(w, obj);
			return Encoding.UTF8.GetString(ms.ToArray());
		}

		public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }
		public static object FromJson(string json, Type type)
		{
			if (string.IsNullOrEmpty(json)) return null;
			var o = Placeholders.New(type);
			FromJsonOverwrite(json, o);
			return o;
		}

		public static void FromJsonOverwrite(string json, object objectToOverwrite)
		{
			// Malformed JSON raises System.Text.Json's JsonException here, where Unity throws
			// ArgumentException.
			using (var doc = JsonDocument.Parse(json)) ReadObject(doc.RootElement, objectToOverwrite);
		}

		static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }
		static Type Element(Type t) { return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0]; }

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray || IsList(t)) return !Element(t).IsArray && !IsList(Element(t)) && Serializable(Element(t));
			return (t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}

		/// <summary>
		/// Nesting has no depth limit here, while Unity's serializer stops at ten levels of nested
		/// classes.
		/// </summary>
		static void WriteObject(Utf8JsonWriter w, object obj)
		{
			var r = obj as ISerializationCallbackReceiver;
			if (r != null) r.OnBeforeSerialize();
			w.WriteStartObject();
			foreach (var f in Placeholders.SerializedFields(obj.GetType()))
				if (Serializable(f.FieldType)) { w.WritePropertyName(f.Name); WriteValue(w, f.GetValue(obj), f.FieldType); }
			w.WriteEndObject();
		}

		static void WriteValue(Utf8JsonWriter w, object v, Type t)
		{
			// UnityEngine.Object fields are always written as an object with instanceID 0 here,
			// while Unity writes the referenced object's real instance ID.
			if (t == typeof(string)) w.WriteStringValue((string)v ?? "");
			else if (t == typeof(bool)) w.WriteBooleanValue((bool)v);
			else if (t.IsEnum) w.WriteNumberValue(Convert.ToInt64(v));
			else if (t == typeof(float)) w.WriteNumberValue((float)v);
			else if (t == typeof(double)) w.WriteNumberValue((double)v);
			else if (t == typeof(ulong)) w.WriteNumberValue((ulong)v);
			else if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
			else if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", 0); w.WriteEndObject(); }
			else if (t.IsArray || IsList(t))
			{
				w.WriteStartArray();
				if (v != null) foreach (var e in (IEnumerable)v) WriteValue(w, e, Element(t));
				w.WriteEndArray();
			}
			else WriteObject(w, v ?? Placeholders.New(t));
		}

		static void ReadObject(JsonElement e, object obj)
		{
			if (e.ValueKind == JsonValueKind.Object)
				foreach (var f in Placeholders.SerializedFields(obj.GetType()))
				{
					JsonElement p;
					if (Serializable(f.FieldType) && e.TryGetProperty(f.Name, out p)) f.SetValue(obj, ReadValue(p, f.FieldType, f.GetValue(obj)));
				}
			var r = obj as ISerializationCallbackReceiver;
			if (r != null) r.OnAfterDeserialize();
		}

		static object ReadValue(JsonElement e, Type t, object existing)
		{
			var k = e.ValueKind;
			if (t == typeof(string)) return k == JsonValueKind.String ? e.GetString() : k == JsonValueKind.Null ? "" : existing;
			if (t == typeof(bool)) return k == JsonValueKind.True || k == JsonValueKind.False ? e.GetBoolean() : existing;
			if (t.IsPrimitive || t.IsEnum)
			{
				if (k != JsonValueKind.Number) return existing;
				if (t == typeof(float) || t == typeof(double)) return Convert.ChangeType(e.GetDouble(), t);
				long l;
				var n = e.TryGetInt64(out l) ? l : (long)e.GetDouble();
				return t.IsEnum ? Enum.ToObject(t, n) : Convert.ChangeType(n, t);
			}
			if (typeof(Object).IsAssignableFrom(t)) return existing;
			if (t.IsArray || IsList(t))
			{
				var items = k == JsonValueKind.Array ? e.EnumerateArray().Select(x => ReadValue(x, Element(t), null)).ToList() : new List<object>();
				if (t.IsArray)
				{
					var a = Array.CreateInstance(Element(t), items.Count);
					for (var i = 0; i < items.Count; i++) a.SetValue(items[i], i);
					return a;
				}
				var list = (IList)Activator.CreateInstance(t);
				foreach (var x in items) list.Add(x);
				return list;
			}
			if (k != JsonValueKind.Object) return existing;
			var o = existing ?? Placeholders.New(t);
			ReadObject(e, o);
			return o;
		}
	}
}
