// Stand-in for Boomlagoon JSON (Boomlagoon.JSON): JSONObject, JSONValue, JSONArray and JSONValueType held as
// plain .NET collections; parsing is handed on to System.Text.Json's JsonDocument, writing to Utf8JsonWriter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Boomlagoon.JSON
{
    public enum JSONValueType { String, Number, Object, Array, Boolean, Null }

    public class JSONValue
    {
        public JSONValueType Type { get; private set; }
        public string Str { get; set; }
        public double Number { get; set; }
        public JSONObject Obj { get; set; }
        public JSONArray Array { get; set; }
        public bool Boolean { get; set; }

        public JSONValue(JSONValueType type) { Type = type; }
        public JSONValue(string value) { Type = value == null ? JSONValueType.Null : JSONValueType.String; Str = value; }
        public JSONValue(double value) { Type = JSONValueType.Number; Number = value; }
        public JSONValue(bool value) { Type = JSONValueType.Boolean; Boolean = value; }
        public JSONValue(JSONObject value) { Type = value == null ? JSONValueType.Null : JSONValueType.Object; Obj = value; }
        public JSONValue(JSONArray value) { Type = value == null ? JSONValueType.Null : JSONValueType.Array; Array = value; }

        public static implicit operator JSONValue(string value) { return new JSONValue(value); }
        public static implicit operator JSONValue(double value) { return new JSONValue(value); }
        public static implicit operator JSONValue(bool value) { return new JSONValue(value); }
        public static implicit operator JSONValue(JSONObject value) { return new JSONValue(value); }
        public static implicit operator JSONValue(JSONArray value) { return new JSONValue(value); }

        public override string ToString() { return Json.Write(Write); }

        internal void Write(Utf8JsonWriter w)
        {
            switch (Type)
            {
                case JSONValueType.String: w.WriteStringValue(Str); break;
                case JSONValueType.Number: w.WriteNumberValue(Number); break;
                case JSONValueType.Boolean: w.WriteBooleanValue(Boolean); break;
                case JSONValueType.Object: Obj.Write(w); break;
                case JSONValueType.Array: Array.Write(w); break;
                default: w.WriteNullValue(); break;
            }
        }

        internal static JSONValue Read(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.String: return new JSONValue(e.GetString());
                case JsonValueKind.Number: return new JSONValue(e.GetDouble());
                case JsonValueKind.True: return new JSONValue(true);
                case JsonValueKind.False: return new JSONValue(false);
                case JsonValueKind.Object: return new JSONValue(JSONObject.Read(e));
                case JsonValueKind.Array:
                    JSONArray array = new JSONArray();
                    foreach (JsonElement item in e.EnumerateArray()) array.Add(Read(item));
                    return new JSONValue(array);
                default: return new JSONValue(JSONValueType.Null);
            }
        }
    }

    public class JSONObject
    {
        private readonly Dictionary<string, JSONValue> mValues = new Dictionary<string, JSONValue>();

        /// <summary>The value under the key, or null when there is none.</summary>
        public JSONValue this[string key]
        {
            get { JSONValue v; return mValues.TryGetValue(key, out v) ? v : null; }
            set { mValues[key] = value; }
        }

        public JSONObject GetObject(string key)
        {
            JSONValue v = this[key];
            return v != null ? v.Obj : null;
        }

        /// <summary>Null when the text is empty, not JSON, or not an object at the top.</summary>
        public static JSONObject Parse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(text))
                    return doc.RootElement.ValueKind == JsonValueKind.Object ? Read(doc.RootElement) : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public override string ToString() { return Json.Write(Write); }

        internal static JSONObject Read(JsonElement e)
        {
            JSONObject obj = new JSONObject();
            foreach (JsonProperty p in e.EnumerateObject()) obj.mValues[p.Name] = JSONValue.Read(p.Value);
            return obj;
        }

        internal void Write(Utf8JsonWriter w)
        {
            w.WriteStartObject();
            foreach (KeyValuePair<string, JSONValue> pair in mValues)
            {
                w.WritePropertyName(pair.Key);
                if (pair.Value == null) w.WriteNullValue(); else pair.Value.Write(w);
            }
            w.WriteEndObject();
        }
    }

    public class JSONArray
    {
        private readonly List<JSONValue> mValues = new List<JSONValue>();

        public int Length { get { return mValues.Count; } }
        public JSONValue this[int index] { get { return mValues[index]; } set { mValues[index] = value; } }
        public void Add(JSONValue value) { mValues.Add(value); }
        public override string ToString() { return Json.Write(Write); }

        internal void Write(Utf8JsonWriter w)
        {
            w.WriteStartArray();
            foreach (JSONValue v in mValues)
                if (v == null) w.WriteNullValue(); else v.Write(w);
            w.WriteEndArray();
        }
    }

    internal static class Json
    {
        private static readonly JsonWriterOptions kOptions = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        internal static string Write(Action<Utf8JsonWriter> write)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter w = new Utf8JsonWriter(stream, kOptions)) write(w);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
    }
}
