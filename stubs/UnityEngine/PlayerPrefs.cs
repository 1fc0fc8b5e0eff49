// Stand-in for the Unity engine's PlayerPrefs: kept in memory for the life of the process.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// One dictionary holds all keys, so reading a key as the other type returns the default.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue = "")
        {
            lock (values) return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            lock (values) return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetString(string key, string value) { lock (values) values[key] = value; }

        public static void SetInt(string key, int value) { lock (values) values[key] = value; }

        public static void DeleteAll() { lock (values) values.Clear(); }
    }
}
