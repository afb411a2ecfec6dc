// Stand-in for the Unity engine's PlayerPrefs (UnityEngine): typed key/value settings kept in a text file in
// PlayerRuntime.DataPath (Application.persistentDataPath), read on first use and written by Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        const string kFileName = "PlayerPrefs.txt";
        static Dictionary<string, object> mValues;

        static string FilePath { get { return Path.Combine(PlayerRuntime.DataPath, kFileName); } }

        // One entry a line: kind (i, f or s), key and value separated by tabs, with \t \n \r \\ escaped.
        static Dictionary<string, object> Values
        {
            get
            {
                if (mValues != null)
                    return mValues;
                mValues = new Dictionary<string, object>();
                if (!File.Exists(FilePath))
                    return mValues;
                foreach (string line in File.ReadAllLines(FilePath))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length != 3)
                        continue;
                    string key = Unescape(parts[1]), text = Unescape(parts[2]);
                    if (parts[0] == "i" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i))
                        mValues[key] = i;
                    else if (parts[0] == "f" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f))
                        mValues[key] = f;
                    else if (parts[0] == "s")
                        mValues[key] = text;
                }
                return mValues;
            }
        }

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var pair in Values)
            {
                string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string text = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                sb.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            Directory.CreateDirectory(PlayerRuntime.DataPath);
            File.WriteAllText(FilePath, sb.ToString());
        }

        internal static void Unload() { mValues = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    c = s[++i];
                    c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
                }
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
