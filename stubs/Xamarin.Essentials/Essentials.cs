// Stand-in for Xamarin.Essentials (shared part): preferences and secure storage in files of the data folder, the stand-in screen, great-circle distance.
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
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
        /// <summary>
        /// This is a fixed 1080 by 1920 screen whatever the host, unlike Xamarin.Essentials, which
        /// reports the device's real display.
        /// </summary>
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
