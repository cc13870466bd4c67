// Stand-in for Xamarin.Forms.Platform.Android's Forms class: Init installs the platform services of the text screen (main thread, device, sizes, timers, resources), and [ExportRenderer].
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AContext = Android.Content.Context;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        static bool s_flagsSet;

        internal static bool IsInitialized { get; private set; }

        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static AContext Context { get; private set; }

        public static void Init(AContext activity, Bundle bundle)
        {
#pragma warning disable 618
            Context = activity;
#pragma warning restore 618
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            DependencyService.Register<IDeserializer, Deserializer>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute), typeof(ExportFontAttribute) });
            IsInitialized = true;
        }

        public static void SetFlags(params string[] flags)
        {
            if (s_flagsSet)
            {
                return;
            }
            if (IsInitialized)
            {
                throw new InvalidOperationException("SetFlags must be called before Init");
            }
            Device.SetFlags(flags);
            s_flagsSet = true;
        }

        sealed class AndroidDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// Fixed sizes of a 1080 by 1920 screen at density 3, giving 360 by 640 units, whereas
            /// Xamarin.Forms on Android reads them from the device's display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(360, 640);

            public override double ScalingFactor => 3;
        }

        sealed class AndroidPlatformServices : IPlatformServices
        {
            static readonly HttpClient s_http = new HttpClient();

            public bool IsInvokeRequired => !Looper.IsMainThread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light in this stub, whereas Xamarin.Forms on Android follows the system's
            /// night mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action)
            {
                Looper.Post(action);
            }

            public Ticker CreateTicker()
            {
                return new MainThreadTicker();
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
            }

            public string GetMD5Hash(string input)
            {
                return GetHash(input);
            }

            // Android's sizes in sp (TextView default 14).
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro:
                        return 10;
                    case NamedSize.Small:
                    case NamedSize.Caption:
                        return 12;
                    case NamedSize.Large:
                        return 18;
                    case NamedSize.Body:
                    case NamedSize.Subtitle:
                        return 16;
                    case NamedSize.Title:
                        return 24;
                    case NamedSize.Header:
                        return 96;
                    default:
                        return 14;
                }
            }

            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                return s_http.GetStreamAsync(uri, cancellationToken);
            }

            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                return new AppStorage();
            }

            /// <summary>
            /// Only notes the URI on the text screen, whereas Xamarin.Forms on Android starts an
            /// activity to view it.
            /// </summary>
            public void OpenUriAction(Uri uri)
            {
                TextScreen.Note("opened " + uri);
            }

            public void QuitApplication()
            {
                TextScreen.End("the app is closed", 0);
            }

            // Nothing is drawn: a text takes about half its font size per character, one line high.
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                string text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as InputView)?.Text ?? "";
                double width = Math.Min(text.Length * 7 + 16, double.IsInfinity(widthConstraint) ? 360 : widthConstraint);
                return new SizeRequest(new Size(width, 40));
            }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => Looper.Post(() =>
                {
                    if (!callback())
                    {
                        timer.Dispose();
                    }
                }), null, interval, interval);
            }
        }

        // Animation frames come from a 16 ms timer, each run on the main thread.
        sealed class MainThreadTicker : Ticker
        {
            Timer _timer;

            protected override void EnableTimer()
            {
                _timer = new Timer(_ => Looper.Post(() => SendSignals()), null, 16, 16);
            }

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        sealed class ResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                var resources = new ResourceDictionary();
                foreach (var style in new (string key, double size)[] { (Device.Styles.TitleStyleKey, 24), (Device.Styles.SubtitleStyleKey, 16), (Device.Styles.BodyStyleKey, 16),
                    (Device.Styles.CaptionStyleKey, 12), (Device.Styles.ListItemTextStyleKey, 16), (Device.Styles.ListItemDetailTextStyleKey, 14) })
                {
                    // Each style sets only a font size, whereas Xamarin.Forms on Android builds
                    // these styles from the theme's text appearances.
                    resources[style.key] = new Style(typeof(Label)) { Setters = { new Setter { Property = Label.FontSizeProperty, Value = style.size } } };
                }
                return resources;
            }
        }

        // Application.Properties, kept as Android keeps them: serialized in the app's files.
        sealed class Deserializer : IDeserializer
        {
            static string PropertyStore => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PropertyStore.forms");

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                IDictionary<string, object> properties = null;
                if (File.Exists(PropertyStore))
                {
                    using (Stream stream = File.OpenRead(PropertyStore))
                    {
                        properties = (IDictionary<string, object>)new DataContractSerializer(typeof(Dictionary<string, object>)).ReadObject(stream);
                    }
                }
                return Task.FromResult(properties);
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                using (Stream stream = File.Create(PropertyStore))
                {
                    new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(stream, new Dictionary<string, object>(properties));
                }
                return Task.CompletedTask;
            }
        }

        // The app's isolated storage is a folder in its files.
        sealed class AppStorage : IIsolatedStorageFile
        {
            static string Full(string path) => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".isolated", path);

            public Task CreateDirectoryAsync(string path)
            {
                Directory.CreateDirectory(Full(path));
                return Task.CompletedTask;
            }

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access));
            }

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }
    }
}
