// Stand-in for Tiny-JSON (Tiny.Json): encodes and decodes plain object graphs through System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Tiny
{
	/// <summary>
	/// Decode gives objects as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;, numbers as
	/// double, strings, bools and null. Encode writes dictionaries (keys as invariant text, enum
	/// keys as numbers), lists and arrays, numbers in invariant round-trip form (a non-finite one as
	/// a string), strings, bools, null and enums as their numbers; anything else as its text.
	/// </summary>
	public static class Json
	{
		public static T Decode<T>(string json)
		{
			using (JsonDocument doc = JsonDocument.Parse(json))
			{
				object value = ToObject(doc.RootElement);
				return value is T ? (T)value : default(T);
			}
		}

		static object ToObject(JsonElement e)
		{
			switch (e.ValueKind)
			{
			case JsonValueKind.Object:
				Dictionary<string, object> d = new Dictionary<string, object>();
				foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = ToObject(p.Value);
				return d;
			case JsonValueKind.Array:
				List<object> l = new List<object>();
				foreach (JsonElement i in e.EnumerateArray()) l.Add(ToObject(i));
				return l;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
			}
		}

		public static string Encode(object value, bool pretty = false)
		{
			MemoryStream stream = new MemoryStream();
			using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = pretty }))
				Write(w, value);
			return Encoding.UTF8.GetString(stream.ToArray());
		}

		static void Write(Utf8JsonWriter w, object v)
		{
			if (v == null) w.WriteNullValue();
			else if (v is string || v is char) w.WriteStringValue(v.ToString());
			else if (v is bool) w.WriteBooleanValue((bool)v);
			else if (v is Enum) w.WriteNumberValue(Convert.ToInt64(v));
			else if (v is float || v is double)
			{
				double d = Convert.ToDouble(v);
				if (double.IsNaN(d) || double.IsInfinity(d)) w.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
				else if (v is float) w.WriteNumberValue((float)v);
				else w.WriteNumberValue(d);
			}
			else if (v is decimal) w.WriteNumberValue((decimal)v);
			else if (v is ulong) w.WriteNumberValue((ulong)v);
			else if (v is sbyte || v is byte || v is short || v is ushort || v is int || v is uint || v is long) w.WriteNumberValue(Convert.ToInt64(v));
			else if (v is IDictionary)
			{
				w.WriteStartObject();
				foreach (DictionaryEntry entry in (IDictionary)v)
				{
					object key = entry.Key is Enum ? Convert.ToInt64(entry.Key) : entry.Key;
					w.WritePropertyName(Convert.ToString(key, CultureInfo.InvariantCulture));
					Write(w, entry.Value);
				}
				w.WriteEndObject();
			}
			else if (v is IEnumerable)
			{
				w.WriteStartArray();
				foreach (object item in (IEnumerable)v) Write(w, item);
				w.WriteEndArray();
			}
			else w.WriteStringValue(Convert.ToString(v, CultureInfo.InvariantCulture));
		}
	}
}
