// Plays the phone that starts the app: points the app's storage at the data folder, provisions the settings, then starts the MainLauncher activity on the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.OS;
using Plugin.Settings;

namespace Launcher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = "phone";
            var settings = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                {
                    data = args[++i];
                }
                else if (args[i] == "--set" && i + 1 < args.Length && args[i + 1].Contains('='))
                {
                    settings.Add(args[++i]);
                }
                else
                {
                    Console.Error.WriteLine("usage: Launcher [--data DIR] [--set Key=Value ...]");
                    return 2;
                }
            }

            data = Path.GetFullPath(data);
            Directory.CreateDirectory(data);
            foreach (string variable in new[] { "HOME", "XDG_DOCUMENTS_DIR", "XDG_CONFIG_HOME", "XDG_DATA_HOME" })
            {
                Environment.SetEnvironmentVariable(variable, data);
            }
            foreach (string setting in settings)
            {
                int equals = setting.IndexOf('=');
                CrossSettings.Current.AddOrUpdateValue(setting.Substring(0, equals), setting.Substring(equals + 1));
            }
            Console.OutputEncoding = new UTF8Encoding(false);

            Type launcher = Assembly.Load("SolveTro.Droid").GetTypes()
                .First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Looper.PrepareMainLooper();
            var activity = (Activity)Activator.CreateInstance(launcher);
            // Only OnCreate is called, with a null bundle; on Android the activity would then get
            // OnStart and OnResume, which this launcher never calls.
            launcher.GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic, new[] { typeof(Bundle) }).Invoke(activity, new object[] { null });
            Looper.Loop();
            return Environment.ExitCode;
        }
    }
}
