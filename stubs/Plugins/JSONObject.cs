// Stand-in for the JSONObject plug-in (global JSONObject class), over System.Text.Json: a parsed tree whose
// string indexer answers null for an absent key; str/n/f/i/b carry a leaf's value.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	readonly JsonValueKind kind;
	public List<JSONObject> list = new List<JSONObject>();
	public List<string> keys = new List<string>();
	public string str;
	public double n;
	public long i;
	public bool b;

	public float f { get { return (float)n; } }
	public int Count { get { return list.Count; } }
	public bool IsString { get { return kind == JsonValueKind.String; } }
	public bool IsNumber { get { return kind == JsonValueKind.Number; } }
	public bool IsObject { get { return kind == JsonValueKind.Object; } }
	public bool IsArray { get { return kind == JsonValueKind.Array; } }
	public bool IsNull { get { return kind == JsonValueKind.Null || kind == JsonValueKind.Undefined; } }

	/// <summary>Text that is not JSON gives a null object.</summary>
	public JSONObject(string json)
	{
		try
		{
			using (var doc = JsonDocument.Parse(json ?? ""))
			{
				var o = new JSONObject(doc.RootElement);
				kind = o.kind; list = o.list; keys = o.keys; str = o.str; n = o.n; i = o.i; b = o.b;
			}
		}
		catch (JsonException) { kind = JsonValueKind.Null; }
	}

	/// <summary>An object whose fields are strings.</summary>
	public JSONObject(Dictionary<string, string> dic)
	{
		kind = JsonValueKind.Object;
		foreach (var kv in dic) { keys.Add(kv.Key); list.Add(new JSONObject(JsonValueKind.String) { str = kv.Value }); }
	}

	JSONObject(JsonValueKind kind) { this.kind = kind; }

	JSONObject(JsonElement e)
	{
		kind = e.ValueKind;
		switch (kind)
		{
			case JsonValueKind.Object:
				foreach (var p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(new JSONObject(p.Value)); }
				break;
			case JsonValueKind.Array:
				foreach (var v in e.EnumerateArray()) list.Add(new JSONObject(v));
				break;
			case JsonValueKind.String: str = e.GetString(); break;
			case JsonValueKind.Number:
				n = e.GetDouble();
				if (!e.TryGetInt64(out i)) i = (long)n;
				break;
			case JsonValueKind.True: b = true; break;
		}
	}

	public JSONObject this[string key] { get { int x = keys.IndexOf(key); return x < 0 ? null : list[x]; } }

	public JSONObject this[int index] { get { return index < list.Count ? list[index] : null; } }

	public override string ToString()
	{
		using (var ms = new MemoryStream())
		{
			using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				Write(w);
			return System.Text.Encoding.UTF8.GetString(ms.ToArray());
		}
	}

	void Write(Utf8JsonWriter w)
	{
		switch (kind)
		{
			case JsonValueKind.Object:
				w.WriteStartObject();
				for (int x = 0; x < list.Count; x++) { w.WritePropertyName(keys[x]); list[x].Write(w); }
				w.WriteEndObject();
				break;
			case JsonValueKind.Array:
				w.WriteStartArray();
				foreach (var o in list) o.Write(w);
				w.WriteEndArray();
				break;
			case JsonValueKind.String: w.WriteStringValue(str); break;
			case JsonValueKind.Number: if (n == i) w.WriteNumberValue(i); else w.WriteNumberValue(n); break;
			case JsonValueKind.True: case JsonValueKind.False: w.WriteBooleanValue(b); break;
			default: w.WriteNullValue(); break;
		}
	}
}
