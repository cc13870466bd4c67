// Part of the stand-ins for Xamarin.Essentials (Preferences, SecureStorage) and Plugin.Settings (stubs/Libraries links this file): string values in one JSON file of the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    internal class KeyValueFile
    {
        private readonly string fileName;

        public KeyValueFile(string fileName)
        {
            this.fileName = fileName;
        }

        private string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), fileName);

        public string Get(string key)
        {
            lock (this)
            {
                return Read().TryGetValue(key, out var value) ? value : null;
            }
        }

        // Sets the key's value (null removes the key) and tells whether that changed anything.
        public bool Change(string key, string value)
        {
            lock (this)
            {
                var values = Read();
                var changed = (values.TryGetValue(key, out var old) ? old : null) != value;
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                if (changed)
                {
                    File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
                }
                return changed;
            }
        }

        private Dictionary<string, string> Read()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>() : new Dictionary<string, string>();
        }
    }
}
