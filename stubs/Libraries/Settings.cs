// Stand-in for Plugin.Settings (Xam.Plugins.Settings): string values in settings.json of the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);

        bool GetValueOrDefault(string key, bool defaultValue, string fileName = null);

        bool AddOrUpdateValue(string key, string value, string fileName = null);

        bool AddOrUpdateValue(string key, bool value, string fileName = null);

        void Remove(string key, string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new SettingsImplementation();
    }

    internal class SettingsImplementation : ISettings
    {
        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "settings.json");

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
        {
            lock (this)
            {
                return Read().TryGetValue(key, out var value) ? value : defaultValue;
            }
        }

        public bool GetValueOrDefault(string key, bool defaultValue, string fileName = null)
        {
            return bool.TryParse(GetValueOrDefault(key, null, fileName), out var value) ? value : defaultValue;
        }

        public bool AddOrUpdateValue(string key, string value, string fileName = null)
        {
            if (value == null)
            {
                Remove(key, fileName);
                return true;
            }
            lock (this)
            {
                var values = Read();
                var changed = !values.TryGetValue(key, out var old) || old != value;
                values[key] = value;
                Write(values);
                return changed;
            }
        }

        public bool AddOrUpdateValue(string key, bool value, string fileName = null)
        {
            return AddOrUpdateValue(key, value.ToString(), fileName);
        }

        public void Remove(string key, string fileName = null)
        {
            lock (this)
            {
                var values = Read();
                if (values.Remove(key))
                {
                    Write(values);
                }
            }
        }

        private static Dictionary<string, string> Read()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>() : new Dictionary<string, string>();
        }

        private static void Write(Dictionary<string, string> values)
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}
