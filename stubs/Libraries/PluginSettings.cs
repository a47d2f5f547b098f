// Stand-in for the Plugin.Settings library (NuGet Xam.Plugins.Settings 3.x, not served here):
// the members src/Helpers/Settings.Stored.cs calls. Values persist as one JSON file per settings file
// name ("Settings.json" by default) in CrossSettings.Folder, written on every update.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        bool AddOrUpdateValue(string key, bool value, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly FileSettings current = new FileSettings();
        static string folder = Path.Combine(Path.GetTempPath(), "Plugin.Settings");

        public static ISettings Current => current;

        /// <summary>The phone's app storage folder. Setting it makes the next read load from there.</summary>
        public static string Folder
        {
            get => folder;
            set
            {
                lock (current)
                {
                    folder = value;
                    current.Files.Clear();
                }
            }
        }
    }

    class FileSettings : ISettings
    {
        internal readonly Dictionary<string, JObject> Files = new Dictionary<string, JObject>();

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null) => Get(key, defaultValue, fileName);

        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null) => Get(key, defaultValue, fileName);

        public bool AddOrUpdateValue(string key, string value, string fileName = null) => Set(key, value == null ? null : new JValue(value), fileName);

        public bool AddOrUpdateValue(string key, bool value, string fileName = null) => Set(key, new JValue(value), fileName);

        T Get<T>(string key, T defaultValue, string fileName)
        {
            lock (this)
            {
                var token = Load(fileName)[key];
                if (token == null || token.Type == JTokenType.Null)
                {
                    return defaultValue;
                }
                try
                {
                    return token.ToObject<T>();
                }
                catch (FormatException)
                {
                    return defaultValue;
                }
            }
        }

        // A null value removes the key. Returns whether the stored value changed.
        bool Set(string key, JValue value, string fileName)
        {
            lock (this)
            {
                var values = Load(fileName);
                bool changed = !JToken.DeepEquals(values[key], value);
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                Directory.CreateDirectory(CrossSettings.Folder);
                // Each update rewrites the whole JSON file for that name; the real plugin keeps
                // values in the platform's preferences store, such as Android's SharedPreferences
                // or iOS's NSUserDefaults.
                File.WriteAllText(PathOf(fileName), values.ToString(Formatting.Indented));
                return changed;
            }
        }

        JObject Load(string fileName)
        {
            if (!Files.TryGetValue(fileName ?? "", out var values))
            {
                values = new JObject();
                string path = PathOf(fileName);
                if (File.Exists(path))
                {
                    try
                    {
                        values = JObject.Parse(File.ReadAllText(path));
                    }
                    catch (JsonReaderException)
                    {
                        // An unreadable file reads as empty, as lost preferences would.
                    }
                }
                Files[fileName ?? ""] = values;
            }
            return values;
        }

        static string PathOf(string fileName) => Path.Combine(CrossSettings.Folder, (fileName ?? "Settings") + ".json");
    }
}
