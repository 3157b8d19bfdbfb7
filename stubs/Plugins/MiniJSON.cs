// Stand-in for MiniJSON (MiniJSON.Json), over System.Text.Json: objects come back as Dictionary<string,object>,
// arrays as List<object>, integers as long, other numbers as double; other values are written as their string.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>Null when the text is not JSON.</summary>
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try { using (var doc = JsonDocument.Parse(json)) return Read(doc.RootElement); }
			catch (JsonException) { return null; }
		}

		static object Read(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					var d = new Dictionary<string, object>();
					foreach (var p in e.EnumerateObject()) d[p.Name] = Read(p.Value);
					return d;
				case JsonValueKind.Array:
					var l = new List<object>();
					foreach (var v in e.EnumerateArray()) l.Add(Read(v));
					return l;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number:
					long n;
					return e.TryGetInt64(out n) ? (object)n : e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		public static string Serialize(object obj)
		{
			using (var ms = new MemoryStream())
			{
				using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					Write(w, obj);
				return System.Text.Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			if (v == null) w.WriteNullValue();
			else if (v is string s) w.WriteStringValue(s);
			else if (v is bool b) w.WriteBooleanValue(b);
			else if (v is IDictionary d)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry e in d) { w.WritePropertyName(e.Key.ToString()); Write(w, e.Value); }
				w.WriteEndObject();
			}
			else if (v is IEnumerable list)
			{
				w.WriteStartArray();
				foreach (var o in list) Write(w, o);
				w.WriteEndArray();
			}
			else if (v is float f) w.WriteNumberValue(f);
			else if (v is double db) w.WriteNumberValue(db);
			else if (v is decimal m) w.WriteNumberValue(m);
			else if (v is char || v is Enum) w.WriteStringValue(v.ToString());
			else if (v is IConvertible c && c.GetTypeCode() >= TypeCode.SByte && c.GetTypeCode() <= TypeCode.UInt64) w.WriteNumberValue(Convert.ToInt64(v));
			else w.WriteStringValue(v.ToString());
		}
	}
}
