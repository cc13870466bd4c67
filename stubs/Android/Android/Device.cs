// Stand-in for Android's manifest names, Settings.Secure, Bluetooth and Uri (Mono.Android): a stable device id kept in the data folder, no Bluetooth adapter.
using System;
using System.IO;
using Android.Content;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            // ANDROID_ID: 64 random bits made once per installation, kept in the app's files.
            public static string GetString(ContentResolver resolver, string name)
            {
                if (name != AndroidId)
                {
                    return null;
                }
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "android_id");
                if (!File.Exists(path))
                {
                    File.WriteAllText(path, Convert.ToHexString(BitConverter.GetBytes(Random.Shared.NextInt64())).ToLowerInvariant());
                }
                return File.ReadAllText(path).Trim();
            }
        }
    }
}

namespace Android.Bluetooth
{
    public class BluetoothAdapter
    {
        // This phone has no Bluetooth adapter.
        public static BluetoothAdapter DefaultAdapter => null;

        public string Name => null;
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string _uri;

        Uri(string uri)
        {
            _uri = uri;
        }

        public string Path => new System.Uri(_uri).LocalPath;

        public static Uri Parse(string uriString)
        {
            return new Uri(uriString);
        }
    }
}
