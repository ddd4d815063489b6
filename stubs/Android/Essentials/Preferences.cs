// Stand-in for Xamarin.Essentials Preferences: key/value settings kept as JSON in the phone's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Stubs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    public static partial class Preferences
    {
        /// <summary>
        /// Keeps preferences in a single JSON file under the phone's data folder instead of Android
        /// SharedPreferences. The dictionary is loaded on first use, and loaded again whenever
        /// Phone.Current becomes a different object. Every write rewrites the whole file through a
        /// temporary copy, and it does so under one lock.
        /// </summary>
        static readonly object gate = new object();
        static Phone loadedFor;
        static Dictionary<string, JToken> values;

        static string FilePath => Path.Combine(Phone.Current.DataDir, "shared_prefs", "preferences.json");

        static Dictionary<string, JToken> Values()
        {
            var path = FilePath;
            if (values == null || loadedFor != Phone.Current)
            {
                values = File.Exists(path)
                    ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(path)) ?? new Dictionary<string, JToken>()
                    : new Dictionary<string, JToken>();
                loadedFor = Phone.Current;
            }
            return values;
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            var tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(values, Formatting.Indented));
            if (File.Exists(FilePath)) File.Delete(FilePath);
            File.Move(tmp, FilePath);
        }

        static T Read<T>(string key, T defaultValue)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (gate)
            {
                if (!Values().TryGetValue(key, out var token) || token == null || token.Type == JTokenType.Null) return defaultValue;
                try { return token.ToObject<T>(); } catch (Exception) { return defaultValue; }
            }
        }

        static void Write(string key, JToken value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (gate)
            {
                // As on Android, storing null removes the key.
                if (value == null || value.Type == JTokenType.Null) Values().Remove(key);
                else Values()[key] = value;
                Save();
            }
        }

        public static bool ContainsKey(string key) { lock (gate) return Values().ContainsKey(key); }
        public static void Remove(string key) { lock (gate) { if (Values().Remove(key)) Save(); } }
        public static void Clear() { lock (gate) { Values().Clear(); Save(); } }

        public static string Get(string key, string defaultValue) => Read(key, defaultValue);
        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue);
        public static int Get(string key, int defaultValue) => Read(key, defaultValue);
        public static double Get(string key, double defaultValue) => Read(key, defaultValue);
        public static float Get(string key, float defaultValue) => Read(key, defaultValue);
        public static long Get(string key, long defaultValue) => Read(key, defaultValue);
        // DateTime is kept as DateTime.ToBinary(), as Essentials does.
        public static DateTime Get(string key, DateTime defaultValue) => DateTime.FromBinary(Read(key, defaultValue.ToBinary()));

        public static void Set(string key, string value) => Write(key, value == null ? null : new JValue(value));
        public static void Set(string key, bool value) => Write(key, new JValue(value));
        public static void Set(string key, int value) => Write(key, new JValue(value));
        public static void Set(string key, double value) => Write(key, new JValue(value));
        public static void Set(string key, float value) => Write(key, new JValue(value));
        public static void Set(string key, long value) => Write(key, new JValue(value));
        public static void Set(string key, DateTime value) => Write(key, new JValue(value.ToBinary()));
    }
}
