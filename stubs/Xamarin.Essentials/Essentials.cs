// Stand-in for Xamarin.Essentials (shared part): preferences and secure storage in files of the data folder, the stand-in screen, great-circle distance.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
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

        public bool Change(string key, string value)
        {
            lock (this)
            {
                var values = Read();
                var found = values.ContainsKey(key);
                if (value == null)
                {
                    values.Remove(key);
                }
                else
                {
                    values[key] = value;
                }
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
                return found;
            }
        }

        private Dictionary<string, string> Read()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>() : new Dictionary<string, string>();
        }
    }

    public static class Preferences
    {
        private static readonly KeyValueFile store = new KeyValueFile("preferences.json");

        public static string Get(string key, string defaultValue) => store.Get(key) ?? defaultValue;

        public static void Set(string key, string value) => store.Change(key, value);
    }

    public static class SecureStorage
    {
        private static readonly KeyValueFile store = new KeyValueFile("securestorage.json");

        public static Task<string> GetAsync(string key) => Task.FromResult(store.Get(key));

        public static Task SetAsync(string key, string value)
        {
            store.Change(key, value ?? throw new ArgumentNullException(nameof(value)));
            return Task.CompletedTask;
        }

        public static bool Remove(string key) => store.Change(key, null);
    }

    public struct DisplayInfo
    {
        public DisplayInfo(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; }
        public double Height { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 1920);
    }

    public enum DistanceUnits
    {
        Kilometers,
        Miles
    }

    public class Location
    {
        public static double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units)
        {
            double ToRadians(double degrees) => degrees * Math.PI / 180;
            var a = Math.Pow(Math.Sin(ToRadians(latitudeEnd - latitudeStart) / 2), 2)
                + Math.Pow(Math.Sin(ToRadians(longitudeEnd - longitudeStart) / 2), 2) * Math.Cos(ToRadians(latitudeStart)) * Math.Cos(ToRadians(latitudeEnd));
            var kilometers = 6371 * 2 * Math.Asin(Math.Sqrt(a));
            return units == DistanceUnits.Miles ? kilometers * 0.62137119 : kilometers;
        }
    }
}
