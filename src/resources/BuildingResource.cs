/*
 * Holds one inventory entry as a type, an amount and an id, and converts it to and from a
 * string-keyed dictionary for the save.
 */
using System;
using System.Collections.Generic;
using meldenex.data;
using meldenex.serialize;

namespace meldenex.resources
{
    /// <summary>
    /// An item held in a city's inventory: a passenger, whose id is its destination area id, or a
    /// key.
    /// </summary>
    public class BuildingResource : ISerializable
    {
        public ResourceType type;
        public long amount;
        public int id;

        public BuildingResource(ResourceType type, long amount, int id)
        {
            this.type = type;
            this.amount = amount;
            this.id = id;
        }

        public Dictionary<string, object> Serialize()
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            // The enum is saved as its number, so renumbering ResourceType would change how older
            // saves load.
            data.Add(Fields.Type, (int)type);
            data.Add(Fields.Value, amount);
            data.Add(Fields.Id, id);
            return data;
        }

        public void Deserialize(Dictionary<string, object> data)
        {
            object value = null;
            // Each key is optional: a missing key leaves that field as it was. Convert accepts any
            // convertible value the loader returns, not only the exact type that Serialize wrote.
            if (data.TryGetValue(Fields.Type, out value)) type = (ResourceType)Convert.ToInt32(value);
            if (data.TryGetValue(Fields.Value, out value)) amount = Convert.ToInt64(value);
            if (data.TryGetValue(Fields.Id, out value)) id = Convert.ToInt32(value);
        }
    }
}
