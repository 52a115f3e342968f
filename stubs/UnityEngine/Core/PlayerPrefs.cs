// Stand-in for the Unity engine's PlayerPrefs: the values are kept in a JSON file in the host's data folder,
// written on every change so that they survive a restart of the host.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        static string FilePath => Path.Combine(Application.DataFolder, "PlayerPrefs.json");

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static int GetInt(string key, int defaultValue) => s_Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue) => s_Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => s_Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;

        public static bool HasKey(string key) => s_Values.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (s_Values.Remove(key)) Save();
        }

        static void Set(string key, object value)
        {
            s_Values[key] = value;
            Save();
        }

        public static void Save()
        {
            var o = new JObject();
            foreach (var pair in s_Values)
                o[pair.Key] = new JObject { ["type"] = pair.Value is int ? "int" : pair.Value is float ? "float" : "string", ["value"] = JToken.FromObject(pair.Value) };
            File.WriteAllText(FilePath, o.ToString(Formatting.Indented));
        }

        internal static void Load()
        {
            s_Values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (var pair in JObject.Parse(File.ReadAllText(FilePath)))
            {
                var v = pair.Value["value"];
                switch ((string)pair.Value["type"])
                {
                    case "int": s_Values[pair.Key] = (int)v; break;
                    case "float": s_Values[pair.Key] = (float)v; break;
                    default: s_Values[pair.Key] = (string)v; break;
                }
            }
        }
    }
}
