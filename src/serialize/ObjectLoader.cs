/*
 * Turns save bytes back into a string-keyed dictionary. Both methods LZF-decompress the bytes,
 * decode them as ASCII text, and parse the text as JSON: one through FullSerializer, the other
 * through Tiny.Json.
 */
using FullSerializer;
using System;
using System.Collections.Generic;


namespace meldenex.serialize
{
    public class ObjectLoader
    {


        static public Dictionary<string, object> ProcessBytesFS(byte[] bdata)
        {
            string str = System.Text.Encoding.ASCII.GetString(LZF_Decompress.Decompress(bdata));

            fsData fsdata = fsJsonParser.Parse(str);
            object obj = null;
            // AssertSuccessWithoutWarnings throws on failure or on any warning, so a partial
            // result is never returned.
            Serializer.TryDeserialize(fsdata, FSType, ref obj).AssertSuccessWithoutWarnings();
            return obj as Dictionary<string, object>;
        }

        static public Dictionary<string, object> ProcessBytesJSON(byte[] bdata)
        {
            string str = System.Text.Encoding.ASCII.GetString(LZF_Decompress.Decompress(bdata));
            return Tiny.Json.Decode<Dictionary<string, object>>(str);
        }

        static public readonly fsSerializer Serializer = new fsSerializer();
        static public Type FSType = typeof(Dictionary<string, object>);
    }
}
