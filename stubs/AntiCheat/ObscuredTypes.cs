// Stand-in for CodeStage AntiCheat (CodeStage.AntiCheat.ObscuredTypes): value holders and prefs kept in one file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		/// <summary>
		/// The value is held in plain form here, whereas the library's ObscuredInt keeps it
		/// encrypted in memory.
		/// </summary>
		int value;

		public static implicit operator int(ObscuredInt v) { return v.value; }
		public static implicit operator ObscuredInt(int v) { return new ObscuredInt { value = v }; }
		public override string ToString() { return value.ToString(); }
	}

	public struct ObscuredDouble
	{
		double value;

		public static implicit operator double(ObscuredDouble v) { return v.value; }
		public static implicit operator ObscuredDouble(double v) { return new ObscuredDouble { value = v }; }
		public override string ToString() { return value.ToString(); }
	}

	/// <summary>
	/// Keys and values in one JSON file under Application.persistentDataPath, read on every get and
	/// written through on every set, so the values survive a restart and follow a changed path.
	/// </summary>
	public static class ObscuredPrefs
	{
		/// <summary>
		/// Values go to a plain JSON file here, whereas the library keeps them encrypted in
		/// PlayerPrefs.
		/// </summary>
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "ObscuredPrefs.json"); } }

		static Dictionary<string, string> Load()
		{
			string path = FilePath;
			if (!File.Exists(path)) return new Dictionary<string, string>();
			return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
		}

		static string Get(string key)
		{
			string value;
			return Load().TryGetValue(key, out value) ? value : null;
		}

		static void Set(string key, string value)
		{
			Dictionary<string, string> data = Load();
			data[key] = value;
			string path = FilePath;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path + ".tmp", JsonSerializer.Serialize(data));
			File.Move(path + ".tmp", path, true);
		}

		public static bool HasKey(string key) { return Load().ContainsKey(key); }

		public static void SetString(string key, string value) { Set(key, value); }
		public static string GetString(string key) { return Get(key) ?? string.Empty; }

		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static float GetFloat(string key)
		{
			float v;
			return float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f;
		}

		public static void SetLong(string key, long value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static long GetLong(string key)
		{
			long v;
			return long.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : 0L;
		}

		public static void SetBool(string key, bool value) { Set(key, value ? "1" : "0"); }
		public static bool GetBool(string key) { return Get(key) == "1"; }

		public static void SetByteArray(string key, byte[] value) { Set(key, Convert.ToBase64String(value)); }
		public static byte[] GetByteArray(string key)
		{
			string s = Get(key);
			return s == null ? new byte[0] : Convert.FromBase64String(s);
		}
	}
}
