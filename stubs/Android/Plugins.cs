// Stand-in for the Android-side initialisers of the plugins (Rg.Plugins.Popup, Xamarin.Essentials, FFImageLoading, Xamarin.Forms.Maps, ZXing.Net.Mobile, Syncfusion popup layout, Xamarin.Auth, Plugin.GoogleClient, Plugin.CurrentActivity, ImageCircle, PullToRefresh, FormsControls): nothing to set up off the phone; back goes to the top popup.
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(Context context, Bundle bundle)
        {
        }

        // The top popup gets the back press; it is closed unless it keeps it. With no popup the handler runs.
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            PopupPage top = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (top == null)
            {
                backPressedHandler?.Invoke();
                return false;
            }
            if (!top.SendBackButtonPressed())
            {
                Device.BeginInvokeOnMainThread(async () => await PopupNavigation.Instance.RemovePageAsync(top));
            }
            return true;
        }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }

        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}

namespace FFImageLoading.Forms.Platform
{
    public static class CachedImageRenderer
    {
        public static void Init(bool? enableFastRenderer)
        {
        }
    }
}

namespace Xamarin
{
    public static class FormsMaps
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }
}

namespace ZXing.Net.Mobile.Android
{
    public static class PermissionsHandler
    {
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }
    }
}

namespace ZXing.Net.Mobile.Forms.Android
{
    public static class Platform
    {
        public static void Init()
        {
        }
    }
}

namespace Syncfusion.XForms.Android.PopupLayout
{
    public static class SfPopupLayoutRenderer
    {
        public static void Init()
        {
        }
    }
}

namespace Xamarin.Auth.Presenters.XamarinAndroid
{
    public static class AuthenticationConfiguration
    {
        public static void Init(Activity activity, Bundle bundle)
        {
        }
    }
}

namespace Plugin.GoogleClient
{
    // Signs no one in: the sign-in activity is never started, so no result comes back.
    public static class GoogleClientManager
    {
        public static void Initialize(Activity activity, string serverClientId = null, string clientId = null)
        {
        }

        public static void OnAuthCompleted(int requestCode, Result resultCode, Intent data)
        {
        }
    }
}

namespace Plugin.CurrentActivity
{
    public static class CrossCurrentActivity
    {
    }
}

namespace ImageCircle.Forms.Plugin.Droid
{
    public static class ImageCircleRenderer
    {
        public static void Init()
        {
        }
    }
}

namespace Refractored.XamForms.PullToRefresh.Droid
{
    public static class PullToRefreshLayoutRenderer
    {
        public static void Init()
        {
        }
    }
}

namespace FormsControls.Droid
{
    public static class Main
    {
        public static void Init(Activity activity)
        {
        }
    }
}
