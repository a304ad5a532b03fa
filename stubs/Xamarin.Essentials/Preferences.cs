// Stand-in for Xamarin.Essentials.Preferences (the device's key-value store): typed values in AppDataDirectory/preferences.json, read and written on each call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        // Each value is kept as its type's name and its invariant text.
        private class Entry
        {
            public string Type { get; set; }
            public string Value { get; set; }
        }

        private static readonly object Gate = new object();

        /// <summary>
        /// The values live in one JSON file under the app's data folder, whereas Xamarin.Essentials
        /// keeps them in the platform's own store, such as SharedPreferences on Android.
        /// </summary>
        private static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        public static bool ContainsKey(string key)
        {
            lock (Gate)
                return Load().ContainsKey(key);
        }

        public static string Get(string key, string defaultValue) => Read(key, defaultValue);
        public static bool Get(string key, bool defaultValue) => Read(key, defaultValue);
        public static int Get(string key, int defaultValue) => Read(key, defaultValue);
        public static long Get(string key, long defaultValue) => Read(key, defaultValue);
        public static double Get(string key, double defaultValue) => Read(key, defaultValue);
        public static float Get(string key, float defaultValue) => Read(key, defaultValue);
        public static DateTime Get(string key, DateTime defaultValue) => Read(key, defaultValue);

        public static void Set(string key, string value) => Write(key, value);
        public static void Set(string key, bool value) => Write(key, value);
        public static void Set(string key, int value) => Write(key, value);
        public static void Set(string key, long value) => Write(key, value);
        public static void Set(string key, double value) => Write(key, value);
        public static void Set(string key, float value) => Write(key, value);
        public static void Set(string key, DateTime value) => Write(key, value);

        private static T Read<T>(string key, T defaultValue)
        {
            lock (Gate)
            {
                if (!Load().TryGetValue(key, out var entry))
                    return defaultValue;
                if (entry.Type != typeof(T).Name)
                    throw new InvalidCastException($"Preference '{key}' holds a {entry.Type}, not a {typeof(T).Name}.");
                if (typeof(T) == typeof(DateTime))
                    return (T)(object)DateTime.FromBinary(long.Parse(entry.Value, CultureInfo.InvariantCulture));
                return (T)Convert.ChangeType(entry.Value, typeof(T), CultureInfo.InvariantCulture);
            }
        }

        private static void Write<T>(string key, T value)
        {
            lock (Gate)
            {
                var all = Load();
                // As on the phone, setting a null string removes the key.
                if (value == null)
                    all.Remove(key);
                else
                    all[key] = new Entry { Type = typeof(T).Name, Value = Format(value) };
                Save(all);
            }
        }

        private static string Format(object value) => value switch
        {
            DateTime d => d.ToBinary().ToString(CultureInfo.InvariantCulture),
            double d => d.ToString("R", CultureInfo.InvariantCulture),
            float f => f.ToString("R", CultureInfo.InvariantCulture),
            IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
            _ => value.ToString()
        };

        private static Dictionary<string, Entry> Load()
        {
            var path = FilePath;
            if (!File.Exists(path))
                return new Dictionary<string, Entry>();
            return JsonConvert.DeserializeObject<Dictionary<string, Entry>>(File.ReadAllText(path)) ?? new Dictionary<string, Entry>();
        }

        private static void Save(Dictionary<string, Entry> all)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(all, Formatting.Indented));
        }
    }
}
