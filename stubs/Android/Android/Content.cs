// Stand-in for Android.Content and Android.Content.PM (Mono.Android): context, intents, content resolver, package info read from the head's AndroidManifest.xml.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content.PM;
using Android.Views.InputMethods;

namespace Android.Content
{
    public abstract class Context
    {
        public const string InputMethodService = "input_method";

        public string PackageName => PackageManager.Manifest.Attribute("package")?.Value;

        public PackageManager PackageManager { get; } = new PackageManager();

        public ApplicationInfo ApplicationInfo => new ApplicationInfo();

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public object GetSystemService(string name)
        {
            // Any name other than input_method gives null in this stub, whereas Android returns
            // the matching system service for each name it defines.
            return name == InputMethodService ? InputMethodManager.Instance : null;
        }
    }

    public class Intent
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";

        public string Action { get; private set; }

        public string Type { get; private set; }

        public Android.Net.Uri Data { get; set; }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }
    }

    public class ContentResolver
    {
        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            // Only the local file path of the URI is opened, whereas Android resolves content URIs
            // through their content provider.
            return File.OpenRead(uri.Path);
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Granted = 0
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public class PackageManager
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static XElement s_manifest;

        // The manifest is the one the head assembly carries as its resource "AndroidManifest.xml".
        internal static XElement Manifest
        {
            get
            {
                if (s_manifest == null)
                {
                    Stream stream = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                        .Select(a => a.GetManifestResourceStream("AndroidManifest.xml")).FirstOrDefault(s => s != null);
                    s_manifest = stream == null ? new XElement("manifest") : XElement.Load(stream);
                }
                return s_manifest;
            }
        }

        internal static string Get(XElement element, string name)
        {
            return element?.Attribute(AndroidNs + name)?.Value;
        }

        public PackageInfo GetPackageInfo(string packageName, int flags)
        {
            // packageName and flags are ignored here, whereas Android throws NameNotFoundException
            // for a package that is not installed.
            return new PackageInfo
            {
                VersionCode = int.Parse(Get(Manifest, "versionCode") ?? "1"),
                VersionName = Get(Manifest, "versionName")
            };
        }
    }

    public class PackageInfo
    {
        public int VersionCode { get; internal set; }

        public string VersionName { get; internal set; }
    }

    public class ApplicationInfo
    {
        public string LoadLabel(PackageManager pm)
        {
            return PackageManager.Get(PackageManager.Manifest.Element("application"), "label") ?? PackageManager.Manifest.Attribute("package")?.Value;
        }
    }
}
