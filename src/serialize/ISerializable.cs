/*
 * Contract for objects that write their state to a string-keyed dictionary and read it back from
 * one.
 */
using System.Collections.Generic;

namespace meldenex.serialize
{
    public interface ISerializable
    {
        Dictionary<string, object> Serialize();

        void Deserialize(Dictionary<string, object> data);
    }
}
