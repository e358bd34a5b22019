// Stand-in for FullSerializer: parses JSON (through System.Text.Json) and rebuilds values of the types it names.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace FullSerializer
{
	/// <summary>Parsed JSON data.</summary>
	public sealed class fsData
	{
		internal readonly JsonElement element;

		internal fsData(JsonElement element) { this.element = element; }
	}

	public static class fsJsonParser
	{
		public static fsData Parse(string input)
		{
			using (JsonDocument doc = JsonDocument.Parse(input))
				return new fsData(doc.RootElement.Clone());
		}
	}

	public struct fsResult
	{
		string error;

		internal static fsResult Fail(string error) { return new fsResult { error = error }; }

		/// <summary>Throws when deserializing failed; this stand-in reports no warnings apart from failures.</summary>
		public fsResult AssertSuccessWithoutWarnings()
		{
			if (error != null) throw new Exception(error);
			return this;
		}
	}

	/// <summary>
	/// Rebuilds a value of the storage type. An object {"$type": "System.Single", "$content": 1.5}
	/// stands for a value of the named .NET type (Type.GetType name, also looked up in every loaded
	/// assembly); without "$content" the object's other members are the value. Unannotated values
	/// stored as object come back as Dictionary&lt;string, object&gt;, List&lt;object&gt;, double,
	/// string or bool. Typed targets: primitives, enums, string, arrays, List&lt;T&gt; and
	/// dictionaries with keys convertible from text.
	/// </summary>
	public class fsSerializer
	{
		public fsResult TryDeserialize(fsData data, Type storageType, ref object result)
		{
			try
			{
				result = Read(data.element, storageType);
				return new fsResult();
			}
			catch (Exception ex)
			{
				return fsResult.Fail(ex.Message);
			}
		}

		static object Read(JsonElement e, Type type)
		{
			JsonElement inner;
			if (e.ValueKind == JsonValueKind.Object && e.TryGetProperty("$type", out inner))
			{
				type = FindType(inner.GetString());
				if (e.TryGetProperty("$content", out inner)) e = inner;
			}
			if (e.ValueKind == JsonValueKind.Null) return null;
			if (type == typeof(object))
			{
				switch (e.ValueKind)
				{
				case JsonValueKind.Object: type = typeof(Dictionary<string, object>); break;
				case JsonValueKind.Array: type = typeof(List<object>); break;
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.String: return e.GetString();
				default: return e.GetBoolean();
				}
			}
			if (type == typeof(string)) return e.GetString();
			if (type.IsArray)
			{
				Type item = type.GetElementType();
				Array array = Array.CreateInstance(item, e.GetArrayLength());
				int i = 0;
				foreach (JsonElement x in e.EnumerateArray()) array.SetValue(Read(x, item), i++);
				return array;
			}
			if (typeof(IDictionary).IsAssignableFrom(type))
			{
				IDictionary d = (IDictionary)Activator.CreateInstance(type);
				Type[] args = type.IsGenericType ? type.GetGenericArguments() : new[] { typeof(string), typeof(object) };
				foreach (JsonProperty p in e.EnumerateObject())
					if (!p.Name.StartsWith("$")) d[FromText(p.Name, args[0])] = Read(p.Value, args[1]);
				return d;
			}
			if (typeof(IList).IsAssignableFrom(type))
			{
				IList l = (IList)Activator.CreateInstance(type);
				Type item = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(object);
				foreach (JsonElement x in e.EnumerateArray()) l.Add(Read(x, item));
				return l;
			}
			if (e.ValueKind == JsonValueKind.String) return FromText(e.GetString(), type);
			if (e.ValueKind == JsonValueKind.True || e.ValueKind == JsonValueKind.False) return Convert.ChangeType(e.GetBoolean(), type);
			if (e.ValueKind != JsonValueKind.Number) throw new Exception("Cannot read " + e.ValueKind + " as " + type);
			long whole;
			object number = e.TryGetInt64(out whole) ? (object)whole : e.GetDouble();
			return type.IsEnum ? Enum.ToObject(type, number) : Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
		}

		static object FromText(string text, Type type)
		{
			if (type == typeof(string) || type == typeof(object)) return text;
			if (type.IsEnum) return Enum.Parse(type, text);
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		static Type FindType(string name)
		{
			Type type = Type.GetType(name);
			if (type != null) return type;
			foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
				if ((type = assembly.GetType(name)) != null) return type;
			throw new Exception("Unknown type " + name);
		}
	}
}
