/*
 * Entry activity of the Android app. It starts in portrait with a splash theme, asks for camera
 * and storage permissions, and sets the store values. It then initializes Forms and the plugins in
 * a fixed order and loads the shared Application with an OAuth2Service. It also routes activity
 * callbacks back to shared code: permission results go to Xamarin.Essentials and
 * PermissionsHandler, image-picker results complete PickImageTaskCompletionSource, and Google
 * sign-in results go to GoogleClientManager. Back presses pass through the popup plugin first, and
 * Instance exposes the running activity to other classes.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.Core.Content;
using AndroidX.Core.App;

using SolveTro;
using SolveTro.SocialMedia;
using SolveTro.Utility.Logs;
using SolveTro.Utility;
using SolveTro.Utility.Enum;

using FenriNia.Droid.Services;

using FFImageLoading.Forms.Platform;

using Plugin.GoogleClient;
using Plugin.CurrentActivity;

using Refractored.XamForms.PullToRefresh.Droid;

using ImageCircle.Forms.Plugin.Droid;

using Rg.Plugins.Popup;

using Syncfusion.XForms.Android.PopupLayout;

using Xamarin.Auth.Presenters.XamarinAndroid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using ZXing.Net.Mobile.Android;
using ZXing.Net.Mobile.Forms.Android;

namespace SolveTro.Droid
{
    [Activity(Label = "MelmeZa Seafood", Icon = "@mipmap/icon_Order", MainLauncher = true, Theme = "@style/MyTheme.Splash", ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : FormsAppCompatActivity
    {
        /// <summary>
        /// Request code that OnActivityResult matches to finish an image pick, so whatever starts
        /// the picker must pass this same value.
        /// </summary>
        public static readonly int PickImageId = 1000;

        /// <summary>
        /// Must be set before a picker is started with PickImageId, because OnActivityResult calls
        /// SetResult on it. A completed source throws on a second SetResult, so each pick needs a
        /// fresh one.
        /// </summary>
        public TaskCompletionSource<Stream> PickImageTaskCompletionSource { set; get; }

        /// <summary>
        /// Assigned first in OnCreate, so it refers to the most recently created activity.
        /// </summary>
        internal static MainActivity Instance { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            Instance = this;
            base.OnCreate(savedInstanceState);

            // The request runs only when camera access is missing; the storage permissions are
            // asked along with it but are not checked separately.
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.Camera) != Android.Content.PM.Permission.Granted)
            {
                // Code to handle Android permission requests
                RequestPermissions(new[] {
                Android.Manifest.Permission.Camera,
                Android.Manifest.Permission.WriteExternalStorage,
                Android.Manifest.Permission.ReadExternalStorage
            }, 0);
            }

            // The store flag and link are set before LoadApplication so shared code reads the
            // Google Play values from the start.
            AppSettings.eStore = eStores.GooglePlay;
            AppSettings.UrlAppStore = "https://play.google.com/store/apps/details?id=com.MelmeZaSeaFood.SolveTro";


            // Runs on the UI thread before Forms.Init. Forms takes the flags once, and only
            // before Init, so all of them go in one call.
            Popup.Init(this, savedInstanceState);

            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.SetFlags("CollectionView_Experimental", "FastRenderers_Experimental", "UseLegacyRenderers");

            Acr.UserDialogs.UserDialogs.Init(this);
            CachedImageRenderer.Init(true);
            Forms.Init(this, savedInstanceState);
            Xamarin.FormsMaps.Init(this, savedInstanceState);
            GoogleClientManager.Initialize(this);
            AuthenticationConfiguration.Init(this, savedInstanceState);

            // The renderer plugins are set up after Forms.Init and before LoadApplication, so the
            // startup pages can rely on them.
            PullToRefreshLayoutRenderer.Init();
            SfPopupLayoutRenderer.Init();
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            ImageCircleRenderer.Init();

            FormsControls.Droid.Main.Init(this);

            // Kept last, because everything above has to be set up before the shared Application
            // is created.
            LoadApplication(new Application(new OAuth2Service()));
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            try
            {
                Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);

                // Essentials receives every result, but PermissionsHandler is called only when the
                // first entry was granted; an empty result array skips it.
                if (grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
                }
                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so a bad permission callback does not
                // bring down the activity.
                BraroLioQOderLogger.Error("OnRequestPermissionsResult on MainActivity", ex);
            }
        }
        public override void OnWindowFocusChanged(bool hasFocus)
        {
            base.OnWindowFocusChanged(hasFocus);
        }
        // on our Listener
        private void visibilityListener(object sender, Android.Views.View.SystemUiVisibilityChangeEventArgs e)
        {
            try
            {
                // The immersive flags are ORed onto the reported visibility and written back, so
                // the status and navigation bars are hidden again after the system shows them.
                int uiOptions = (int)e.Visibility;

                uiOptions |= (int)SystemUiFlags.LayoutStable;
                uiOptions |= (int)SystemUiFlags.LayoutHideNavigation;
                uiOptions |= (int)SystemUiFlags.LayoutFullscreen;
                uiOptions |= (int)SystemUiFlags.HideNavigation;
                uiOptions |= (int)SystemUiFlags.Fullscreen;
                uiOptions |= (int)SystemUiFlags.ImmersiveSticky;

                Window.DecorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;
            }
            catch (Exception ex)
            {
                BraroLioQOderLogger.Error("visibilityListener on MainActivity", ex);
            }
        }
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intent)
        {
            base.OnActivityResult(requestCode, resultCode, intent);

            // A cancelled pick or missing intent data completes the task with null, so awaiting
            // code resumes in either case.
            if (requestCode == PickImageId)
            {
                if ((resultCode == Result.Ok) && (intent != null))
                {
                    Android.Net.Uri uri = intent.Data;
                    // The opened stream is not disposed here; the awaiting caller owns it.
                    Stream stream = ContentResolver.OpenInputStream(uri);

                    // Set the Stream as the completion of the Task
                    PickImageTaskCompletionSource.SetResult(stream);
                }
                else
                {
                    PickImageTaskCompletionSource.SetResult(null);
                }
            }

            // Results with request code 9637 are handed to GoogleClientManager to finish sign-in.
            if (requestCode == 9637)
                GoogleClientManager.OnAuthCompleted(requestCode, resultCode, intent);
        }
        public override void OnBackPressed()
        {
            // Base back navigation is passed to the popup plugin as a callback instead of being
            // called directly, so the plugin decides whether it runs.
            Rg.Plugins.Popup.Popup.SendBackPressed(() => { base.OnBackPressed(); });
        }
    }
}
