// Stand-in for the GameSparks SDK core (GameSparks.Core): connectivity and the data that requests and responses carry.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameSparks.Core
{
    /// <summary>
    /// The service answers in-process (see GSServer), so it is always available and the
    /// availability event never fires.
    /// </summary>
    public static class GS
    {
        public static Action<bool> GameSparksAvailable;

        public static bool Available { get { return true; } }

        static GS()
        {
            EngineHost.Resetting += () => GameSparksAvailable = null;
        }
    }

    /// <summary>
    /// A JSON object: numbers convert to the type asked for, nested objects come back as GSData.
    /// </summary>
    public class GSData
    {
        private readonly IDictionary<string, object> data;

        public GSData() : this(new Dictionary<string, object>()) { }

        public GSData(IDictionary<string, object> data)
        {
            this.data = data;
        }

        public IDictionary<string, object> BaseData { get { return data; } }

        public bool ContainsKey(string key)
        {
            return data.ContainsKey(key);
        }

        private object Get(string name)
        {
            object value;
            return data.TryGetValue(name, out value) ? value : null;
        }

        public string GetString(string name)
        {
            object value = Get(name);
            return value == null ? null : value.ToString();
        }

        public bool? GetBoolean(string name)
        {
            object value = Get(name);
            return value == null ? (bool?)null : Convert.ToBoolean(value);
        }

        public int? GetInt(string name)
        {
            object value = Get(name);
            return value == null ? (int?)null : Convert.ToInt32(value);
        }

        public long? GetLong(string name)
        {
            object value = Get(name);
            return value == null ? (long?)null : Convert.ToInt64(value);
        }

        public GSData GetGSData(string name)
        {
            object value = Get(name);
            IDictionary<string, object> dictionary = value as IDictionary<string, object>;
            return value as GSData ?? (dictionary == null ? null : new GSData(dictionary));
        }
    }

    public class GSRequestData : GSData
    {
        public GSRequestData(IDictionary<string, object> data) : base(data) { }
    }

    public class GSEnumerable<T> : IEnumerable<T>
    {
        private readonly List<T> items;

        public GSEnumerable(IEnumerable<T> items)
        {
            this.items = new List<T>(items);
        }

        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }
}
