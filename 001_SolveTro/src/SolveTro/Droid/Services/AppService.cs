/*
 * Android implementation of IAppService, registered with the Forms DependencyService, that reports
 * app version details and toggles the status bar. The constructor reads the package info and
 * application info once from the application context, and the getters return values from those
 * cached objects. GetBundleId throws NotImplementedException.
 */
using Android;

using SolveTro.Contracts.Data;
using SolveTro.Utility.Logs;

using System;

using Xamarin.Forms;

using SMSApplication = Android.App.Application;

[assembly: Dependency(typeof(SolveTro.Droid.Services.AppService))]

namespace SolveTro.Droid.Services
{
    class AppService : IAppService
    {
        private Android.Content.PM.PackageInfo _packgeInfo;
        private Android.Content.PM.ApplicationInfo _appInfo;

        public AppService()
        {
            var ctx = SMSApplication.Context;
            _packgeInfo = ctx.PackageManager.GetPackageInfo(ctx.PackageName, 0);
            _appInfo = ctx.ApplicationInfo;
        }

        public string GetBuildNumber()
        {
            // The integer version code is returned as text, for example 12 becomes "12".
            return _packgeInfo.VersionCode.ToString();
        }

        public string GetBundleId()
        {
            throw new NotImplementedException();
        }

        public string GetNameOfApp()
        {
            // The label is resolved through the package manager on every call rather than cached.
            return _appInfo.LoadLabel(SMSApplication.Context.PackageManager);
        }

        public string GetVersionNumber()
        {
            return _packgeInfo.VersionName;
        }

        [Obsolete]
        public void StatusbarVisiblity(bool bShow)
        {
            // Forms.Context is cast to an Activity, so a context that is not an Activity throws
            // InvalidCastException here.
            var activity = (Android.App.Activity) Forms.Context;
            if (bShow == true)
            {
                activity.Window.AddFlags(Android.Views.WindowManagerFlags.ForceNotFullscreen); // So we can still see the statusbar
                activity.Window.ClearFlags(Android.Views.WindowManagerFlags.Fullscreen);
            }
            else
            {
                // Each branch adds one flag and clears the other, so repeated calls switch cleanly
                // between the two states.
                activity.Window.AddFlags(Android.Views.WindowManagerFlags.Fullscreen);
                activity.Window.ClearFlags(Android.Views.WindowManagerFlags.ForceNotFullscreen);
            }
        }
    }
}
